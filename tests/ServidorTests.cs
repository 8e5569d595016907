using QuavoNia;
using StandIn;
using Xunit;
using static Aparelho;

// The jobs that talk to the server stand-in (stubs/setup.sh starts it), read back through pub.APILer.
public class ServidorTests
{
    // First use of a new device: the configuration screen with the server stand-in and the seed's user.
    static void Configurar(string senha)
    {
        Novo();
        Iniciar();
        Type("cadservidor", Servidor);
        Type("cadusuario", "tecnico");
        Type("cadsenha", senha);
        Type("cadoper", "agrovisitas");
        Type("cadadm", "jtestes");
        Tap("cadgravar");
    }

    [Fact]
    public void ConfigurationChecksTheLoginThenTheProfessionalIsChosen()
    {
        Configurar("errada");
        // A wrong password shows the message and saves no configuration.
        Assert.Equal("Usuario nao localizado...", Text("cad_erro"));
        Assert.Null(bdados.LeCfg());
        // The password is typed in lower case, yet the saved configuration below holds it in upper
        // case.
        Type("cadsenha", "campo");
        Tap("cadgravar");
        Assert.Equal("selprofissional", Titulo);
        Assert.Contains("0: 7 | Ana Souza\n    1: 8 | Bruno Lima", Tela);
        Item("lista", 0);
        Assert.Equal("7-Ana Souza", Text("prof_tnome"));
        // A long press on the professional's name reopens the list, and picking row 1 saves the
        // other professional, id 8.
        Hold("prof_tnome");
        Item("lista", 1);
        Assert.Equal("8-Bruno Lima", Text("prof_tnome"));
        var salva = bdados.LeCfg();
        Assert.Equal((8, "CAMPO", "jtestes"), (salva.profissional, salva.senha, salva.administrativo));
    }

    [Fact]
    public void ImportBringsClientsPlotsAndPropertiesInPagesOfAHundred()
    {
        // 150 extra clients, with ids 1001 to 1150. At a hundred per page, the import needs a
        // second page of 50 to bring them all.
        var extras = string.Join(", ", Enumerable.Range(1001, 150).Select(i => $"({i}, 'Cliente Extra {i}', 'Extra {i}')"));
        Configurar("campo");
        Item("lista", 0);
        Assert.True(pub.APIExecutar("INSERT INTO jtestes.clientes (cliente, Nome, Fantasia) VALUES " + extras + ";"), pub.erro);
        try
        {
            Device.Menu("menu_importar");
            Device.Press("Importar");
        }
        finally
        {
            // Runs even if the import throws, so the extra clients never stay on the server.
            pub.APIExecutar("DELETE FROM jtestes.clientes WHERE cliente > 1000;");
        }
        Assert.Equal("+++TERMINADO+++", Text("main_erro"));
        // All 150 arrive, which shows the second page was read.
        Assert.Equal(150, bdados.ListarClientes("Extra").Count);
        Assert.Equal("Sítio Santa Rita", bdados.LerCliente(2).fantasia);
        Assert.Equal(new[] { "Fazenda Boa Vista", "Retiro do Córrego" }, bdados.ListarPropriedade(1).Select(p => p.nome));
        // This import brings no crops, so the plots' crop names come out empty.
        Assert.Equal(new[] { "", "" }, bdados.ListarLotes(11).Select(l => l.cultura));
        Assert.Null(bdados.LerPropriedade(13));
        Device.Menu("menu_agendamento");
        Type("edit1", "santa rita");
        Tap("button1");
        Item("lista", 0);
        Type("edit4", "21/12/2026");
        Tap("button4");
        // A visit can be scheduled on the imported data at once. The row shows the imported
        // client, property and plot 103.
        Assert.Contains("0: Data: 21/12/2026 | Cliente: Maria Oliveira | Propriedade: Sítio Santa Rita | Talhão: 103", Tela);
    }

    [Fact]
    public void AuxiliariesBringCropsPesticidesInsectsWeedsAndVarieties()
    {
        Configurado();
        Iniciar();
        Device.Menu("menu_auxiliares");
        Device.Press("Importar");
        Assert.Equal("+++TERMINADO+++", Text("main_erro"));
        Assert.Equal("Milho", bdados.LerCultura(2).nomecomum);
        Assert.Null(bdados.LerCultura(3));
        Assert.Equal("Percevex", bdados.LocalizarDefensivo("1002").marca);
        Assert.Equal("Lagarta-militar", bdados.LerInsetos("2").nomecomum2);
        Assert.Equal("Buva", bdados.LerPlantas("3").nomecomum);
        Assert.Equal("AG 8088", bdados.LerVariantes(2).denominacao);
    }

    [Fact]
    public void ExportSendsTheVisitUnderTheServersNextId()
    {
        ComDados();
        bdados.IncluirAnaliseSolo(new visita_analise_solo { id = 1, visita = 1, amostra = "A-01", localamostra = "norte", datacoleta = DateTime.Today });
        bdados.IncluirErvaDaninha(new visita_ervas_daninhas { id = 1, visita = 1, praga = 3, gravidade = 2, incluitratamento = true });
        bdados.IncluirInsetos(new visita_insetos_pragas { id = 1, visita = 1, praga = 2, gravidade = 4 });
        bdados.GravarChuva(new visita_pluviometria { id = 1, visita = 1, data = DateTime.Today, mmincidencia = 12.5 });
        bdados.IncluirTratamento(new visita_tratamento { id = 1, visita = 1, agua = 200, aplicacao = "terrestre", unidadevazao = "L/ha", epi = true });
        bdados.IncluirProduto(new visita_tratamento_produtos { id = 1, visita = 1, tratamento = 1, produto = "1003", qtde = 1.5, ordem = 1 });
        // The server's next visit id is worked out before the export. The visit is expected under
        // that id, not under its local id 1.
        long novo = long.Parse(NoServidor("SELECT MAX(Id) AS id FROM visita;")[0]["id"]) + 1;
        AbrirVisita();
        // A photo goes into slot 1, and saving the general conditions returns to the main screen
        // before the visit is opened again to export it.
        Tap("tfoto1");
        Device.TakePhoto(Foto(30));
        Type("ecodicoesgerais", "lavoura uniforme");
        Tap("gravarcg");
        HoldItem("main_lvisitas", 0);
        Device.Menu("MenuEditaExportar");
        Device.Press("Exportar");

        // After the export the app is back on the main screen, and the visit is no longer listed.
        Assert.Equal("MainActivity", Titulo);
        Assert.DoesNotContain("0: Data", Tela);
        // Every child row is looked up under the new server id, not the local one.
        var v = $" WHERE Visita = {novo};";
        Assert.Equal("S", NoServidor($"SELECT Feita FROM visita WHERE Id = {novo};")[0]["Feita"]);
        Assert.Equal("1", NoServidor("SELECT Seq FROM visita_fotos" + v)[0]["Seq"]);
        Assert.Equal("A-01", NoServidor("SELECT Amostra FROM visita_analise_solo" + v)[0]["Amostra"]);
        Assert.Equal("3", NoServidor("SELECT Praga FROM visita_ervas_daninhas" + v)[0]["Praga"]);
        Assert.Equal("4", NoServidor("SELECT Gravidade FROM visita_insetos_pragas" + v)[0]["Gravidade"]);
        Assert.Equal("12.5", NoServidor("SELECT MMIncidencia FROM visita_pluviometria" + v)[0]["MMIncidencia"]);
        Assert.Equal("1", NoServidor("SELECT EPI FROM visita_tratamento" + v)[0]["EPI"]);
        Assert.Equal("1003", NoServidor("SELECT Produto FROM visita_tratamento_produtos" + v)[0]["Produto"]);
        // The photo name holds the visit id in six digits and the slot in two; visit 42, slot 1
        // would give foto_000042_01.png.
        Assert.Equal($"foto_{novo:000000}_01.png", NoServidor($"SELECT Foto1 FROM visitas_condicoes_gerais WHERE Id = {novo};")[0]["Foto1"]);
        // The exported visit's general conditions are no longer on the device.
        Assert.Null(bdados.LerCondicoesGerais(novo));
    }

    [Fact]
    public void AnExportThatFailsKeepsTheVisitOnTheDevice()
    {
        ComDados("127.0.0.1:9");
        // Replaces visit 1 so that it has a feita of "N" and one rainfall row.
        bdados.GravarVisita(new visita { id = 1, lote = 101, data = new DateTime(2026, 12, 20), profissional = 7, feita = "N", realizada = "", obs = "" });
        bdados.GravarChuva(new visita_pluviometria { id = 1, visita = 1, data = DateTime.Today, mmincidencia = 12.5 });
        AbrirVisita();
        Device.Menu("MenuEditaExportar");
        Device.Press("Exportar");
        // When the server does not answer, the app stays on the visit screen and the visit and its
        // rainfall row stay unchanged.
        Assert.Equal("avisita", Titulo);
        Assert.Equal("N", bdados.LerVisita(1).feita);
        Assert.Equal(12.5, bdados.ListarChuvas(1)[0].mmincidencia);
    }

    [Fact]
    public void PhotosShowWhenTheVisitOpensAgain()
    {
        ComDados();
        AbrirVisita();
        Tap("tfoto3");
        Device.TakePhoto(Foto(25));
        Tap("gravarcg");
        HoldItem("main_lvisitas", 0);
        Assert.Contains("ifoto3 (ImageView) image of 25 bytes", Tela);
        Assert.DoesNotContain("[dialog]", Tela);
        // Out of reach of the server, the photos on the device still show.
        Device.Menu("MenuEditaVoltar");
        // Only the in-memory configuration is changed, so the photos on reopening must come from
        // the device.
        pub.configura.servidor = "127.0.0.1:9";
        HoldItem("main_lvisitas", 0);
        Assert.Contains("ifoto3 (ImageView) image of 25 bytes", Tela);
    }

    [Fact]
    public void AServerThatDoesNotAnswerStopsTheImport()
    {
        Configurado("127.0.0.1:9");
        Iniciar();
        Device.Menu("menu_importar");
        Device.Press("Importar");
        // The error shown begins with "Erro api... ", pub.erro is set, and no client is stored.
        Assert.StartsWith("Erro api... ", Text("main_erro"));
        Assert.NotEqual("", pub.erro);
        Assert.Empty(bdados.ListarClientes("a"));
    }
}
