/*
 * Computes the "metodo" fields of a layout line. EjecutarFuncion picks an operation by name and
 * reads its arguments from the string-keyed Parametros, converting them with ToString and
 * int.Parse. An unknown name yields an empty string. SumarCuerpo totals a column and formats the
 * result, and CaracteresSi emits a repeated character chosen by a string's length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Serilog;

namespace GeneradorLayout
{
    public class Funcion
    {
        public string EjecutarFuncion(string funcion, Dictionary<string, object> Parametros, DataSet ds)
        {
            if (funcion == "CaracteresSi")
            {
                // A missing key, or a non-integer value for longitud, nVerdadero or nFalso, throws
                // here instead of returning an empty field.
                return CaracteresSi(Parametros["cadena"].ToString(), int.Parse(Parametros["longitud"].ToString()), int.Parse(Parametros["nVerdadero"].ToString()), Parametros["caracterVerdadero"].ToString(), int.Parse(Parametros["nFalso"].ToString()), Parametros["caracterFalso"].ToString());
            }
            else if (funcion == "SumarCuerpo")
            {
                // The sum reads the second table of the DataSet, not the first table whose rows
                // become the body lines.
                return SumarCuerpo(ds.Tables[1], Parametros["columna"].ToString(), int.Parse(Parametros["precision"].ToString()));
            }
            else

                return "";
        }

        private decimal SumarCuerpo(DataTable tabla, string columna)
        {
            try
            {
                decimal suma = 0;

                if (!tabla.Columns.Contains(columna))
                {
                    Log.Error("En la funcion SumarCuerpo no existe la columna a sumar: {Columna}", columna);
                    throw new Exception("En la funcion SumarCuerpo no existe la columna a sumar");
                }

                foreach (DataRow fila in tabla.Rows)
                {
                    string valor = fila[columna].ToString();
                    decimal resultado = 0;
                    // Values that do not parse in the current culture, such as empty cells, are
                    // skipped instead of failing the sum. Under a culture with a comma decimal
                    // separator, "1.234,5" adds 1234.5.
                    if (decimal.TryParse(valor, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out resultado)) //comprobamos que sea un valor sumable.
                    {
                        suma = suma + resultado;
                    }
                }

                return suma;
            }
            catch (Exception ex)
            {
                // A missing column is logged above, again here, and once more by the precision
                // overload before the exception reaches the caller.
                Log.Error("Error en la funcion SumarCuerpo: {Mensaje}", ex.Message);
                throw;
            }
        }

        public string SumarCuerpoSinFormato(DataTable tabla, string columna)
        {
            return SumarCuerpo(tabla, columna).ToString();

        }


        //formato de salida para la precision
        public string SumarCuerpo(DataTable tabla, string columna, int precision)
        {
            try
            {
                decimal suma = SumarCuerpo(tabla, columna);
                string cero = "0";
                string cadPrecision = "";

                // A precision of 2 builds "00" and the format "{0:0.00}", so a sum of 1234.5
                // prints as 1234.50 with the current culture's decimal separator. Extra digits are
                // rounded.
                for (int i = 0; i < precision; i++)
                {
                    cadPrecision = cadPrecision + cero;
                }

                return string.Format("{0:0." + cadPrecision + "}", suma);
            }
            catch (Exception ex)
            {
                Log.Error("Error en la funcion SumarCuerpo con precision: {Mensaje}", ex.Message);
                throw;
            }
        }

        public string CaracteresSi(string cadena, int longitud, int nVerdadero, string caracterVerdadero, int nFalso, string caracterFalso)
        {
            string resultado = "";
            // For example, cadena "12345" with longitud 5, nVerdadero 2 and caracterVerdadero "X"
            // gives "XX"; any other length gives nFalso copies of caracterFalso.
            if (cadena.Length == longitud)
            {
                resultado = _concatenarCadena(caracterVerdadero, nVerdadero);
            }
            else
            {
                resultado = _concatenarCadena(caracterFalso, nFalso);
            }
            return resultado;
        }

        private string _concatenarCadena(string caracter, int n)
        {
            string cadena = "";
            // If n is zero or negative, the loop never runs and an empty string is returned.
            for (int i = 0; i < n; i++)
            {
                cadena = cadena + caracter;
            }

            return cadena;
        }
    }
}
