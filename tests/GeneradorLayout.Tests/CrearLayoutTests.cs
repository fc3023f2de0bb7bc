using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Xunit;

namespace GeneradorLayout.Tests
{
    public class CrearLayoutTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder, which
        /// Dispose deletes recursively.
        /// </summary>
        private readonly string carpeta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(carpeta))
                Directory.Delete(carpeta, true);
        }

        private static DataSet Datos(params string[] nombres)
        {
            DataSet ds = new DataSet();
            DataTable cuerpo = ds.Tables.Add();
            cuerpo.Columns.Add("Nombre");
            cuerpo.Columns.Add("Importe");
            for (int i = 0; i < nombres.Length; i++)
                cuerpo.Rows.Add(nombres[i], i == 0 ? "12.5" : "3");
            DataTable totales = ds.Tables.Add();
            totales.Columns.Add("Importe");
            // The expected sum of 15.25 (10.25 + 5) shows that the sum skips the unparseable "x"
            // and the DBNull value.
            foreach (object valor in new object[] { "10.25", "5", "x", DBNull.Value })
                totales.Rows.Add(valor);
            return ds;
        }

        private static Fila Variable(string columna, int tamano, string caracter, string orientacion) =>
            new Fila { Tipo = "variable", NombreColumna = columna, TamanoColumna = tamano, CaracterDefault = caracter, Orientacion = orientacion };

        private static Fila Constante(string texto) => new Fila { Tipo = "datoDefault", CaracterDefault = texto };

        private static Fila Metodo(string metodo, Dictionary<string, object> parametros) =>
            new Fila { Tipo = "metodo", Metodo = metodo, Parametros = parametros };

        private static Dictionary<string, object> ParametrosCaracteresSi(string cadena) => new Dictionary<string, object>
        {
            ["cadena"] = cadena, ["longitud"] = 3, ["nVerdadero"] = 2, ["caracterVerdadero"] = "S", ["nFalso"] = 1, ["caracterFalso"] = "N"
        };

        private static Layout Completo()
        {
            Layout layout = new Layout();
            layout.ListaLayoutCabecera.Add(new LayoutCabecera { Filas = { Constante("INI\\t1") } });
            layout.LayoutCabecera = new LayoutCabecera { Mostrar = true, Filas = { Constante("CAB") } };
            layout.LayoutCuerpo.Filas = new List<Fila> { Variable("Nombre", 6, " ", "Izquierda"), Variable("Importe", 5, "0", "Derecha") };
            layout.LayoutPie = new LayoutPie { Mostrar = true, Filas = { Constante("PIE") } };
            return layout;
        }

        /// <summary>
        /// Writes r.&lt;extension&gt; into this test's folder and returns its lines.
        /// </summary>
        private string[] Generar(Layout layout, DataSet ds, string extension)
        {
            new CrearLayout().GenerarLayout(layout, ds, carpeta, extension, "r");
            return File.ReadAllLines(Path.Combine(carpeta, "r." + extension));
        }

        /// <summary>
        /// The "CSV" case expects no comma, so only the lowercase extension produces separated
        /// output.
        /// </summary>
        [Theory]
        [InlineData("txt", "")]
        [InlineData("csv", ",")]
        [InlineData("CSV", "")]
        public void GenerarLayoutEscribeCabecerasCuerpoYPie(string extension, string separador)
        {
            string[] lineas = Generar(Completo(), Datos("Ña", "Luis"), extension);

            // "Ña" is expected as "Na" padded to 6. "12.5" is zero-padded on the left to 5, giving
            // "012.5".
            Assert.Equal(new[] { "INI\t1", "CAB", "Na    " + separador + "012.5", "Luis  " + separador + "00003", "PIE" }, lineas);
            Assert.Equal(new[] { "r." + extension }, Directory.GetFiles(carpeta).Select(Path.GetFileName));
        }

        [Fact]
        public void GenerarLayoutEncriptarDejaArchivoYZipEnLaCarpeta()
        {
            // Runs twice to show that a second run over the existing z.csv and z.zip still leaves
            // exactly those two files and a single zip entry.
            for (int i = 0; i < 2; i++)
                new CrearLayout().GenerarLayoutEncriptar(Completo(), Datos("Ña"), carpeta, "csv", "z", "clave");

            Assert.Equal(new[] { "z.csv", "z.zip" }, Directory.GetFiles(carpeta).Select(Path.GetFileName).OrderBy(n => n));
            using (ZipFile zip = ZipFile.Read(Path.Combine(carpeta, "z.zip")))
            using (MemoryStream contenido = new MemoryStream())
            {
                ZipEntry entrada = Assert.Single(zip.Entries);
                Assert.Equal("z.csv", entrada.FileName);
                Assert.Equal(EncryptionAlgorithm.WinZipAes256, entrada.Encryption);
                entrada.ExtractWithPassword(contenido, "clave");
                Assert.Equal(File.ReadAllBytes(Path.Combine(carpeta, "z.csv")), contenido.ToArray());
            }
        }

        [Fact]
        public void PieConMetodosSumaLaSegundaTabla()
        {
            Layout layout = new Layout();
            layout.LayoutPie = new LayoutPie
            {
                Mostrar = true,
                Filas = { Metodo("SumarCuerpo", new Dictionary<string, object> { ["columna"] = "Importe", ["precision"] = 2 }), Metodo("CaracteresSi", ParametrosCaracteresSi("abc")), Metodo("Otra", null) }
            };

            // The empty first line comes from the single body row under a layout with no body
            // columns. The footer is 15.25, then "SS" because "abc" has length 3, then an empty
            // field for the unknown method "Otra", which gives the trailing comma.
            Assert.Equal(new[] { "", "15.25,SS," }, Generar(layout, Datos("Ña"), "csv"));
        }

        [Fact]
        public void FuncionYEtcDirectos()
        {
            DataSet ds = Datos("Ña");
            Funcion funcion = new Funcion();

            // Precision 0 rounds 15.25 to "15". A missing column must throw exactly Exception,
            // since Assert.Throws checks the exact type. "abcd" has length 4, not 3, so
            // CaracteresSi returns nFalso = 1 "N".
            Assert.Equal("15.25", funcion.SumarCuerpoSinFormato(ds.Tables[1], "Importe"));
            Assert.Equal("15", funcion.SumarCuerpo(ds.Tables[1], "Importe", 0));
            Assert.Throws<Exception>(() => funcion.SumarCuerpo(ds.Tables[1], "Falta", 2));
            Assert.Equal("N", funcion.EjecutarFuncion("CaracteresSi", ParametrosCaracteresSi("abcd"), ds));
            Assert.Equal("Na", Etc.ODatoFila(ds.Tables[0].Rows[0], 0));
            // The new total is 1234567.89 + 15.25 = 1234583.14, expected with no group separators.
            ds.Tables[1].Rows.Add("1234567.89");
            Assert.Equal("1234583.14", funcion.SumarCuerpo(ds.Tables[1], "Importe", 2));
        }

        [Fact]
        public void AjustarPalabraRellenaYCorta()
        {
            // Cases: "Ana" is padded to 4 with a space. With "Derecha" it is padded on the left
            // with "0". Arguments 2 and 0 append "**". "Hola" with "Derecha" keeps its last two
            // characters. Arguments 0 and 4 throw ArgumentOutOfRangeException.
            Assert.Equal("Ana ", Etc.AjustarPalabra("Ana", 5, 4));
            Assert.Equal("0Ana", Etc.AjustarPalabra("Ana", 5, 4, "0", "Derecha"));
            Assert.Equal("Ana**", Etc.AjustarPalabra("Ana", 2, 0, "*"));
            Assert.Equal("la", Etc.AjustarPalabra("Hola", 0, 2, " ", "Derecha"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Etc.AjustarPalabra("Ana", 0, 4));
        }

        [Fact]
        public void CsvCuentaTipoDesconocidoYEntrecomillaValorConComa()
        {
            Layout layout = new Layout();
            layout.LayoutCuerpo.Filas = new List<Fila> { new Fila { Tipo = "otro" }, Variable("Nombre", 4, " ", "Izquierda") };

            // The unknown type "otro" yields an empty field, hence the leading comma. The value
            // 1,"2 contains a comma, so it is quoted and its inner quote is doubled.
            Assert.Equal(new[] { ",Na  ", ",\"1,\"\"2\"" }, Generar(layout, Datos("Ña", "1,\"2"), "csv"));
        }

        [Fact]
        public void LayoutVacioEscribeUnaLineaVaciaPorFilaYUnaSegundaVezReemplaza()
        {
            // An empty layout gives one empty line per body row. The second run must replace the
            // file rather than append to it, so it still has 2 lines.
            Assert.Equal(new[] { "", "" }, Generar(new Layout(), Datos("Ña", "Luis"), "txt"));
            Assert.Equal(2, Generar(new Layout(), Datos("Ña", "Luis"), "txt").Length);
        }

        [Fact]
        public void CabeceraYPieSobreTablaVaciaSeEscriben()
        {
            // With no body rows, the headers and the footer are still written.
            Assert.Equal(new[] { "INI\t1", "CAB", "PIE" }, Generar(Completo(), Datos(), "txt"));
        }
    }
}
