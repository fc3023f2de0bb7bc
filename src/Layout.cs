/*
 * A layout holds a list of extra header sections, a header, a body and a footer, each built from a
 * list of Fila. Every collection starts initialised, so CrearArchivo can walk them without null
 * checks. Mostrar starts false, so the header and footer stay hidden until it is set, while the
 * body is always written.
 */
using System.Collections.Generic;

namespace GeneradorLayout
{
    public class Layout
    {
        //Default estatico, necesario para los txt o csv que ya suelen aparecer por defecto.
        public string Extension { get; set; } = "txt";
        public LayoutCabecera LayoutCabecera { get; set; } = new LayoutCabecera();
        public List<LayoutCabecera> ListaLayoutCabecera { get; set; } = new List<LayoutCabecera>();
        public LayoutPie LayoutPie { get; set; } = new LayoutPie();
        public LayoutCuerpo LayoutCuerpo { get; set; } = new LayoutCuerpo();
    }

    public class LayoutBase
    {
        public bool Mostrar { get; set; }
        public List<Fila> Filas { get; set; } = new List<Fila>();

    }

    public class LayoutCabecera : LayoutBase
    {

    }
    public class LayoutCuerpo : LayoutBase
    {
    }
    public class LayoutPie : LayoutBase
    {
    }

    public enum Orientacion
    {
        Izquierda,
        Derecha
    }
}
