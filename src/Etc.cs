using System;
using System.Data;

namespace GeneradorLayout
{
    public class Etc
    {
        protected Etc()
        {
        }
        /// <summary>
        /// Pads palabra with max copies of caracter on the side given by orientacion, then cuts to
        /// tamanoColumna. With palabra "Ana", max 5, width 4 and left orientation: "Ana     " becomes
        /// "Ana ".
        /// </summary>
        public static string AjustarPalabra(string palabra, int max, int tamanoColumna, string caracter = " ", string orientacion = "Izquierda")
        {
            if (max > 0)
            {
                //Rellenamos por la derecha, 
                // |Nombre       |
                string rellenar = "";
                // Any orientation text other than exactly "Izquierda" pads on the left.
                if (orientacion == Enum.GetName(typeof(Orientacion), Orientacion.Izquierda))
                {

                    for (int i = 0; i < max; i++)
                    { palabra = palabra + caracter; }


                }
                else
                {
                    //Se rellena por la izquierda
                    // |       Nombre|

                    for (int i = 0; i < max; i++)
                    { rellenar += caracter; }

                    palabra = rellenar + palabra;
                }


            }

            // Zero width returns the padded string uncut.
            if (tamanoColumna == 0)
                return palabra;
            else
            {
                //Debido a que hemos concatenado espacios por la izquierda o por la derecha, el taño de la palabra se desajusta, debemos de ajustarla al tamaño esperado.
                if (orientacion == Enum.GetName(typeof(Orientacion), Orientacion.Izquierda))
                {
                    // Throws when the padded string is shorter than tamanoColumna, e.g. when max
                    // is smaller than the width minus the value length.
                    return palabra.Substring(0, tamanoColumna);

                }
                else
                {
                    // Keeps the rightmost characters, so long values lose their start.
                    return palabra.Substring(palabra.Length - tamanoColumna, tamanoColumna);

                }
            }
        }

        public static string ODatoFila(DataRow fila, string n)
        {
            // Ñ and ñ are swapped for N and n, so the text is written without that letter.
            return fila[n].ToString().Replace("Ñ", "N").Replace("ñ", "n");
        }

        public static string ODatoFila(DataRow fila, int n)
        {
            return fila[n].ToString().Replace("Ñ", "N").Replace("ñ", "n");
        }


    }
}
