using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using QuavoNia;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The device as a user holds it: views are found by their id's name on the screen on top.
static class Aparelho
{
    /// <summary>
    /// The server the configured device uses by default; tests that need a server that does not
    /// answer pass another one.
    /// </summary>
    public const string Servidor = "localhost:8080";

    // A new device: an empty database in a folder of its own.
    public static void Novo()
    {
        // Each call makes a new temporary folder, so every test starts with an empty database. The
        // filter is reset because the static pub fields keep their values from one test to the
        // next.
        pub.localdados = Directory.CreateTempSubdirectory("quavonia").FullName;
        pub.filtro = "";
        // This must come after localdados is set, because the database is created in that folder.
        bdados.CriarDB();
    }

    // A device configured for the server stand-in, with professional 7 chosen.
    public static void Configurado(string servidor = Servidor)
    {
        Novo();
        bdados.GravarCfg(new cfg { servidor = servidor, usuario = "tecnico", senha = "CAMPO", operacional = "agrovisitas",
            administrativo = "jtestes", profissional = 7, profnome = "Ana Souza" });
        // The configuration is read back from the database rather than taken from the object just
        // written, so the screens see exactly what LeCfg returns.
        pub.configura = bdados.LeCfg();
    }

    // A configured device with the rows an import leaves, and visit 1 scheduled on plot 101.
    public static void ComDados(string servidor = Servidor)
    {
        Configurado(servidor);
        bdados.GravarCliente(new cliente { id = 1, nome = "João Pereira", fantasia = "Fazenda Boa Vista" });
        bdados.GravarPropriedade(new propriedades { id = 10, cliente = 1, nome = "Fazenda Boa Vista", endereco = "BR-050", bairro = "Zona Rural" });
        bdados.GravarPropriedade(new propriedades { id = 11, cliente = 1, nome = "Retiro do Córrego", endereco = "", bairro = "" });
        bdados.GravarLote(new lotes { id = 100, propriedade = 10, cultura = 1, areaplantada = 52.5 });
        // Plot 101 is the only plot with a variety and a sowing date; the visit screen tests read
        // these values.
        bdados.GravarLote(new lotes { id = 101, propriedade = 11, cultura = 2, variante = 2, areaplantada = 30, datasemeia = new DateTime(2026, 10, 1) });
        bdados.GravarLote(new lotes { id = 102, propriedade = 11, cultura = 1, areaplantada = 12.75 });
        bdados.GravarCultura(new culturas { id = 1, nomecomum = "Soja" });
        bdados.GravarCultura(new culturas { id = 2, nomecomum = "Milho" });
        bdados.GravarVariantes(new variantes { id = 2, denominacao = "AG 8088", cultura = 2 });
        bdados.GravarDefensivo(new defensivos { registro = "1003", marca = "Lagartox", ingredientes = "clorantraniliprole" });
        bdados.GravarPlantas(new pragas_plantas { id = 3, especie = "Conyza bonariensis", nomecomum = "Buva" });
        bdados.GravarInsetos(new pragas_insetos { id = 2, especie = "Spodoptera frugiperda", nomecomum1 = "Lagarta-do-cartucho" });
        // A feita of "X" keeps the visit in the open list, which leaves out only "S". This makes
        // visit 1 the only row on the main screen.
        bdados.GravarVisita(new visita { id = 1, lote = 101, data = new DateTime(2026, 12, 20), profissional = 7, feita = "X", realizada = "", obs = "" });
    }

    public static void Iniciar() => Device.Start(typeof(MainActivity));

    public static void AbrirVisita()
    {
        Iniciar();
        // Row 0 is visit 1 because ComDados leaves it as the only open visit.
        HoldItem("main_lvisitas", 0);
    }

    // A photo file for the camera.
    public static string Foto(int bytes)
    {
        var foto = Path.Combine(pub.localdados, "camera.jpg");
        // The bytes are all zero. Tests tell photos apart by the byte count the screen shows.
        File.WriteAllBytes(foto, new byte[bytes]);
        return foto;
    }

    public static List<Dictionary<string, string>> NoServidor(string sql)
    {
        // APILer leaves the rows as JSON in pub.txtretorno. Each row becomes a dictionary from
        // column name to string. If the call fails, pub.erro is the message shown.
        Assert.True(pub.APILer(sql), pub.erro);
        return JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(pub.txtretorno);
    }

    /// <summary>
    /// Throws with a dump of the current screen instead of returning null.
    /// </summary>
    public static View V(string id) => Device.View(id) ?? throw new Xunit.Sdk.XunitException($"no {id} on\n{Tela}");
    public static void Type(string id, string text) => Device.Type(V(id), text);
    public static void Tap(string id) => Device.Tap(V(id));
    public static void Hold(string id) => Device.Hold(V(id));
    /// <summary>
    /// Throws a cast error if the id names a view that is not a ListView.
    /// </summary>
    public static void Item(string id, int n) => Device.Item((ListView)V(id), n);
    public static void HoldItem(string id, int n) => Device.HoldItem((ListView)V(id), n);
    public static string Text(string id) => ((TextView)V(id)).Text;
    public static string Tela => Device.Screen();
    /// <summary>
    /// Null when no activity is on top; otherwise the activity's class name.
    /// </summary>
    public static string Titulo => Device.Top?.GetType().Name;
}
