using System.Globalization;
using Android.Widget;
using QuavoNia;
using StandIn;
using Xunit;
using static Aparelho;

// The jobs on the device, through the activities as the app joins them.
public class VisitaTests
{
    [Fact]
    public void NewDeviceStartsOnTheConfigurationScreen()
    {
        Novo();
        Iniciar();
        // With no configuration saved, the app starts on the configuration screen.
        Assert.Equal("config", Titulo);
        Assert.StartsWith("== Configurar Acesso ==", Tela);
        Assert.Equal("", Text("cadservidor"));
    }

    [Fact]
    public void MainScreenListsOpenVisitsAndOpensOneOnLongPress()
    {
        ComDados();
        Iniciar();
        Assert.Equal("7-Ana Souza", Text("prof_tnome"));
        Assert.Contains("0: Data: 20/12/2026 | Cliente: João Pereira | Propriedade: Retiro do Córrego | Talhão: 101", Tela);
        HoldItem("main_lvisitas", 0);
        Assert.Equal("avisita", Titulo);
    }

    [Fact]
    public void SchedulingPicksClientPropertyAndPlotThenListsTheVisit()
    {
        ComDados();
        Iniciar();
        Device.Menu("menu_agendamento");
        Type("edit1", "boa vista");
        Tap("button1");
        Item("lista", 0);
        Item("lista", 1);
        // Row 0 picks the client and row 1 picks its second property, whose plots list with their
        // crop names.
        Assert.Contains("0: 101 | Milho", Tela);
        Item("lista", 1);
        Assert.Equal("Retiro do Córrego", Text("edit2"));
        Assert.Equal("Soja", Text("edit3"));
        // 31/02 is not a date, so a warning dialog appears and OK dismisses it.
        Type("edit4", "31/02/2026");
        Tap("button4");
        Assert.Contains("[dialog] AVISO!!", Tela);
        Device.Press("OK");
        Type("edit4", "22/12/2026");
        Type("edit5", "ver a soja");
        Tap("button4");
        // The new visit on plot 102 comes after visit 1 because open visits are ordered by date.
        Assert.Contains("1: Data: 22/12/2026 | Cliente: João Pereira | Propriedade: Retiro do Córrego | Talhão: 102", Tela);
    }

    [Fact]
    public void SairClosesTheApp()
    {
        Configurado();
        Iniciar();
        Device.Menu("menu_sair");
        Assert.False(Device.Running);
    }

    [Fact]
    public void VisitScreenShowsThePlotAndClosesFromItsMenu()
    {
        ComDados();
        AbrirVisita();
        Assert.Equal("Retiro do Córrego", Text("tpropriedade"));
        Assert.Equal("Cultura: Milho / AG 8088", Text("tcultura"));
        Assert.Equal("Data Plantio: 01/10/2026", Text("tdataplantio"));
        // The area is shown with two decimals and a decimal comma.
        Assert.Equal("Área Plantada: 30,00", Text("tarea"));
        Tap("historico");
        Assert.Contains("Não há histórico disponível", Tela);
        Device.Press("OK");
        Device.Menu("MenuEditaVoltar");
        Assert.Equal("MainActivity", Titulo);
    }

    [Fact]
    public void SoilAnalysisIsSavedAndShownAgainForEditing()
    {
        ComDados();
        AbrirVisita();
        Tap("analisesolo");
        // Saving with empty fields raises a dialog, and nothing is stored.
        Tap("gravar");
        Assert.Contains("[dialog]", Tela);
        Device.Press("OK");
        Assert.Null(bdados.LerAnaliseVisita(1));
        Type("edit1", "14/12/2026");
        Type("edit2", "A-01");
        Type("edit3", "canto norte");
        Tap("gravar");
        Tap("analisesolo");
        Assert.Equal("14/12/2026", Text("edit1"));
        Assert.Equal("A-01", Text("edit2"));
        Assert.Equal("canto norte", Text("edit3"));
        Assert.Equal("01/01/1990", Text("edit4"));
        // A phone that writes the month first shows and reads the dates its own way.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        // The screen is reopened so the dates are formatted again under the new culture.
        Tap("cancelar");
        Tap("analisesolo");
        Assert.Equal("12/14/2026", Text("edit1"));
        Tap("gravar");
        // The date read back under en-US is still 14 December.
        Assert.Equal(new DateTime(2026, 12, 14), bdados.LerAnaliseVisita(1).datacoleta);
    }

    [Fact]
    public void RainfallRowsAreAddedAndListed()
    {
        ComDados();
        AbrirVisita();
        Tap("pluviometria");
        Type("edit1", "13/12/2026");
        Type("edit2", "12,4");
        Tap("texto1");
        Type("edit1", "14/12/2026");
        Type("edit2", "3");
        Tap("texto1");
        // 12,4 is stored as 12.4 but listed as the whole number 12, and 3 is listed with two
        // digits as 03.
        Assert.Contains("0: 13/12/2026 | 12\n    1: 14/12/2026 | 03", Tela);
        Assert.Equal(12.4, bdados.ListarChuvas(1)[0].mmincidencia);
    }

    [Theory]
    [InlineData("ervasdaninhas", "BUVA", "Conyza bonariensis")]
    [InlineData("inceto", "cartucho", "Spodoptera frugiperda")]
    public void InfestationsArePickedRatedListedAndDeleted(string tela, string busca, string especie)
    {
        ComDados();
        AbrirVisita();
        Tap(tela);
        Type("edit1", busca);
        Tap("button1");
        // A long press on a search result puts its species into edit1.
        HoldItem("listView1", 0);
        Assert.Equal(especie, Text("edit1"));
        Type("edit2", "");
        Tap("button2");
        // An empty severity is refused; only 1 to 4 are accepted.
        Assert.Contains("Valores válidos para Gravidade: 1/2/3/4...", Tela);
        Device.Press("OK");
        Type("edit2", "2");
        Tap("check1");
        Tap("button2");
        Assert.Contains($"0: {especie} | Grav.: 2 | Tratamento: SIM", Tela);
        // A long press on a listed row deletes it.
        HoldItem("listView1", 0);
        Assert.DoesNotContain(especie, Tela);
    }

    [Fact]
    public void TreatmentIsSavedWithTheProductsPickedByBrand()
    {
        ComDados();
        AbrirVisita();
        Tap("tratamento");
        Tap("bincluir");
        Tap("button3");
        // Adding a product with none picked raises a dialog.
        Assert.Contains("Não há produto selecionado...", Tela);
        Device.Press("OK");
        Tap("button2");
        Type("edit1", "LAGAR");
        Tap("button1");
        HoldItem("listView1", 0);
        Assert.Equal("Lagartox", Text("produto"));
        // After a product is picked, edit1 takes the quantity; 1,5 is listed with three decimals.
        Type("edit1", "1,5");
        Type("edit2", "1");
        Tap("button3");
        Assert.Contains("0: Lagartox | Qtde: 1,500 / Ordem: 1", Tela);
        Type("teqtdeagua", "2,5");
        Type("teunidvazao", "L/ha");
        Tap("cepi");
        Tap("bgravar");
        Tap("tratamento");
        Assert.Equal("2,5", Text("teqtdeagua"));
        Assert.Equal("L/ha", Text("teunidvazao"));
        Assert.True(((CheckBox)V("cepi")).Checked);
    }

    [Fact]
    public void PhotosFromTheCameraAreStoredShownAndViewed()
    {
        ComDados();
        AbrirVisita();
        for (int i = 1; i <= 3; i++)
        {
            Tap("tfoto" + i);
            // Each slot gets a different size, 41 to 43 bytes, so the screen shows which photo
            // went where.
            Assert.True(Device.TakePhoto(Foto(40 + i)));
            Assert.Contains($"ifoto{i} (ImageView) image of {40 + i} bytes", Tela);
        }
        Assert.Equal(new[] { 1, 2, 3 }, bdados.ListarFotos(1).Select(f => f.seq));
        Hold("ifoto2");
        // A long press on photo 2 opens the viewer with the 42-byte image.
        Assert.Equal("averfoto", Titulo);
        Assert.Contains("foto (ImageView) image of 42 bytes", Tela);
    }

    [Fact]
    public void GeneralConditionsAreSavedAndShownWhenTheVisitOpensAgain()
    {
        ComDados();
        AbrirVisita();
        Type("ecodicoesgerais", "lavoura uniforme");
        Tap("gravarcg");
        // Saving the general conditions returns to the main screen.
        Assert.Equal("MainActivity", Titulo);
        HoldItem("main_lvisitas", 0);
        Assert.Equal("lavoura uniforme", Text("ecodicoesgerais"));
    }
}
