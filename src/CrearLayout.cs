/*
 * Writes a DataSet out as a fixed-width text or CSV file described by a Layout, and can also pack
 * that file into a password-protected zip. GenerarLayout and GenerarLayoutEncriptar both go
 * through CrearArchivo. CrearArchivo writes header lines, then one body line per row of the first
 * table, then a footer. GenerarLinea builds each line from a section's Fila list and calls Funcion
 * for computed fields. Errors are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;
using System.Data;
using System.IO;
using Serilog;

namespace GeneradorLayout
{
    public class CrearLayout
    {
        public void GenerarLayoutEncriptar(Layout layout, DataSet ds, string ruta, string extension, string nombre, string clave)
        {
            try
            {
                string rutaArchivo = Path.Combine(ruta, nombre + "." + extension);
                string rutaZip = Path.Combine(ruta, nombre + ".zip");

                // Replaces any existing file of the same name, and its entry in an existing zip.
                CrearArchivo(layout, ds, ruta, extension, nombre);

                // The zip is opened by its path, and the file written above is added at the
                // archive root, encrypted with AES-256 under clave.
                using (ZipFile zip = new ZipFile(rutaZip))
                {
                    zip.Password = clave;
                    zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                    zip.StatusMessageTextWriter = System.Console.Out;
                    zip.UpdateFile(rutaArchivo, "/");
                    zip.Save();
                }
            }
            catch (Exception ex)
            {
                // A failure inside CrearArchivo is logged there and again here, then rethrown with
                // its original stack.
                Log.Error("Error al generar el layout encriptado: {Mensaje}", ex.Message);
                throw;
            }
        }

        private void CrearArchivo(Layout layout, DataSet ds, string ruta, string extension, string nombre)
        {
            try
            {
                string rutaArchivo = Path.Combine(ruta, nombre + "." + extension);

                if (!Directory.Exists(ruta))
                {
                    Directory.CreateDirectory(ruta);
                }

                // The second argument turns append mode off: an existing file is replaced, not extended.
                using (StreamWriter stream = new StreamWriter(rutaArchivo, false))
                {
                    // Header and footer lines read from row 0, or from an empty row when the first
                    // table has none.
                    DataTable tabla = ds.Tables[0];
                    // NewRow only builds a detached row and does not add it to Rows, so the body
                    // loop below still writes nothing for an empty table.
                    DataRow primeraFila = tabla.Rows.Count > 0 ? tabla.Rows[0] : tabla.NewRow();
                    string linea = "";
                    bool csv = false;
                    // Only the exact lowercase "csv" turns on comma separators and quoting; any
                    // other extension gives plain concatenated fields.
                    if (extension == "csv")
                        csv = true;

                    //Generar cabecera inicial
                    foreach (var cabecera in layout.ListaLayoutCabecera)
                    {
                        // Every entry of ListaLayoutCabecera is written, without checking its
                        // Mostrar flag, before the single LayoutCabecera.
                        linea = GenerarLinea(cabecera.Filas, primeraFila, ds, csv);
                        stream.WriteLine(linea);
                    }

                    //Generar cabecera
                    if (layout.LayoutCabecera.Mostrar)
                    {
                        linea = GenerarLinea(layout.LayoutCabecera.Filas, primeraFila, ds, csv);
                        stream.WriteLine(linea);
                    }

                    //Generar cuerpo
                    foreach (DataRow fila in tabla.Rows)
                    {
                        // Body lines read the current row, while header and footer lines take
                        // their variable fields from the first row only.
                        linea = GenerarLinea(layout.LayoutCuerpo.Filas, fila, ds, csv);
                        stream.WriteLine(linea);
                    }

                    //Generar pie
                    if (layout.LayoutPie.Mostrar)
                    {
                        linea = GenerarLinea(layout.LayoutPie.Filas, primeraFila, ds, csv);
                        stream.WriteLine(linea);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("Error al crear el layout: {Mensaje}", ex.Message);
                throw;
            }
        }

        public void GenerarLayout(Layout layout, DataSet ds, string ruta, string extension, string nombre)
        {
            CrearArchivo(layout, ds, ruta, extension, nombre);
        }

        /// <summary>
        /// Concatenates the fields of one line in list order. Tipo "metodo" appends a function
        /// result, "variable" appends a column value from filaTabla, and "datoDefault" appends a
        /// constant. Any other Tipo adds nothing but still counts toward the CSV commas.
        /// </summary>
        private string GenerarLinea(List<Fila> Filas, DataRow filaTabla, DataSet ds, bool csv)
        {
            string linea = "";
            int contador = 0;

            foreach (Fila item in Filas)
            {
                if (item.Tipo == "metodo")
                {
                    Funcion funcion = new Funcion();
                    // A new Funcion is created for each field, and its result is appended without
                    // padding or quoting.
                    linea = linea + funcion.EjecutarFuncion(item.Metodo, item.Parametros, ds);
                }
                else if (item.Tipo == "variable")
                {
                    // The value is padded with TamanoColumna copies of CaracterDefault and cut
                    // back to TamanoColumna. For example, "Ana" with width 5, a space and
                    // "Izquierda" becomes "Ana     " and then "Ana  ". Width 0 leaves the value as
                    // read.
                    string valor = Etc.
                        AjustarPalabra(Etc.ODatoFila(filaTabla, item.NombreColumna)
                        , item.TamanoColumna, item.TamanoColumna, item.CaracterDefault, item.Orientacion);
                    // In csv a value holding a comma or a quote goes in quotes, its quotes doubled.
                    if (csv && (valor.Contains(",") || valor.Contains("\"")))
                        valor = "\"" + valor.Replace("\"", "\"\"") + "\"";
                    // Quoting happens after the cut, so a quoted CSV value can be longer than
                    // TamanoColumna.
                    linea = linea + valor;
                }
                else if (item.Tipo == "datoDefault")
                {
                    // Here CaracterDefault itself is the text. With "0", NumeroCaracteres 3, width
                    // 3 and "Izquierda", "0" grows to "0000" and is cut to "000".
                    linea = linea + Etc.AjustarPalabra(item.CaracterDefault, item.NumeroCaracteres, item.TamanoColumna, item.CaracterDefault, item.Orientacion);

                    //por ejemplo constantes en el layout.
                }

                contador++;
                if (csv)
                {
                    // contador counts every field, so commas go between fields and none follows
                    // the last.
                    if (contador < Filas.Count)
                    {
                        linea = linea + ",";
                    }

                }
            }

            //Replace \t por un tabulador en la linea.
            linea = linea.Replace("\\t", "\t");

            // By this point every literal backslash-t in linea has become a tab character, whether
            // it came from layout constants or from row data.
            return linea;
        }
    }
}
