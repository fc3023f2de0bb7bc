/*
 * One field of a layout line; Tipo decides which other properties GenerarLinea reads, and
 * Parametros supplies named arguments to Funcion.
 */
using System.Collections.Generic;

namespace GeneradorLayout
{
    public class Fila
    {
        public string Metodo { get; set; }
        public Dictionary<string, object> Parametros { get; set; }
        public string NombreColumna { get; set; }
        public string Tipo { get; set; }
        public int NumeroCaracteres { get; set; }
        public int TamanoColumna { get; set; }
        public string CaracterDefault { get; set; }
        public string Orientacion { get; set; }
    }
}
