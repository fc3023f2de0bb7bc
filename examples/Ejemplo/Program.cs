/*
 * Builds a two-table DataSet and a Layout with an extra header, a header, body columns and a
 * footer. It writes that layout as txt, as csv and as an encrypted txt into the folder given as
 * the first argument, then prints each file. The second argument is both the encryption password
 * and the string that the CaracteresSi footer row tests. With fewer than two arguments, indexing
 * args throws IndexOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using GeneradorLayout;

namespace Ejemplo
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string ruta = args[0];
            string clave = args[1];

            // The first table feeds the body rows. The tests show that SumarCuerpo sums the second
            // table, so totales holds the amounts for the footer total.
            DataSet ds = new DataSet();
            DataTable cuerpo = ds.Tables.Add();
            cuerpo.Columns.Add("Nombre");
            cuerpo.Columns.Add("Importe");
            cuerpo.Rows.Add("Muñoz", "120.50");
            cuerpo.Rows.Add("Garcia", "35");
            DataTable totales = ds.Tables.Add();
            totales.Columns.Add("Importe");
            totales.Rows.Add("120.50");
            totales.Rows.Add("35");

            Layout layout = new Layout();
            // In source, "\\t" is a backslash followed by t. The tests expect a real tab in the
            // output, so the written line is INICIO, a tab, then the rest.
            layout.ListaLayoutCabecera.Add(new LayoutCabecera { Filas = { new Fila { Tipo = "datoDefault", CaracterDefault = "INICIO" } } });
            layout.LayoutCabecera.Mostrar = true;
            layout.LayoutCabecera.Filas.Add(new Fila { Tipo = "datoDefault", CaracterDefault = "NOMBRE\\tIMPORTE" });
            // Pads Nombre with spaces on the right to 10 characters. Importe is padded with zeros
            // on the left to 8, so "120.50" becomes "00120.50".
            layout.LayoutCuerpo.Filas.Add(new Fila { Tipo = "variable", NombreColumna = "Nombre", TamanoColumna = 10, CaracterDefault = " ", Orientacion = "Izquierda" });
            layout.LayoutCuerpo.Filas.Add(new Fila { Tipo = "variable", NombreColumna = "Importe", TamanoColumna = 8, CaracterDefault = "0", Orientacion = "Derecha" });
            layout.LayoutPie.Mostrar = true;
            layout.LayoutPie.Filas.Add(new Fila { Tipo = "metodo", Metodo = "SumarCuerpo", Parametros = new Dictionary<string, object> { ["columna"] = "Importe", ["precision"] = 2 } });
            layout.LayoutPie.Filas.Add(new Fila { Tipo = "metodo", Metodo = "CaracteresSi", Parametros = new Dictionary<string, object> { ["cadena"] = clave, ["longitud"] = 5, ["nVerdadero"] = 3, ["caracterVerdadero"] = "S", ["nFalso"] = 3, ["caracterFalso"] = "N" } });

            CrearLayout crear = new CrearLayout();
            crear.GenerarLayout(layout, ds, ruta, "txt", "ejemplo");
            crear.GenerarLayout(layout, ds, ruta, "csv", "ejemplo");
            crear.GenerarLayoutEncriptar(layout, ds, ruta, "txt", "encriptado", clave);

            foreach (string archivo in new[] { "ejemplo.txt", "ejemplo.csv", "encriptado.txt" })
            {
                Console.WriteLine("== " + archivo);
                Console.WriteLine(File.ReadAllText(Path.Combine(ruta, archivo)));
            }
        }
    }
}
