/*
 * Checks bdados directly, with no activities, against a fresh database made by Novo or ComDados in
 * each test. The tests pin down how next ids are worked out, that a save replaces the row with the
 * same key, how open visits are filtered and ordered, how searches match, and what failures leave
 * behind.
 */
using QuavoNia;
using Xunit;
using static Aparelho;

// The rules the local database carries for the screens.
public class BdadosTests
{
    [Fact]
    public void NextIdsStartFromTheHighestStored()
    {
        Novo();
        // The next-id methods differ. On an empty database PrxChuva and PrxFoto give 0, but
        // PrxVisita gives 1.
        Assert.Equal((0L, 0L, 1L), (bdados.PrxChuva(), bdados.PrxFoto(), bdados.PrxVisita()));
        bdados.GravarChuva(new visita_pluviometria { id = 5, visita = 1 });
        bdados.GravarVisita(new visita { id = 9 });
        // After rows with ids 5 and 9 are stored, PrxChuva gives the highest id, 5, and PrxVisita
        // gives the highest plus one, 10. PrxErvaDaninha stays 0 because no weed rows exist.
        Assert.Equal((5L, 0L, 10L), (bdados.PrxChuva(), bdados.PrxErvaDaninha(), bdados.PrxVisita()));
    }

    [Fact]
    public void SavingAgainReplacesTheRowAndConfigurationKeepsOneRow()
    {
        Novo();
        bdados.IncluirAnaliseSolo(new visita_analise_solo { id = 1, visita = 3, amostra = "A" });
        // Saving id 1 a second time replaces the first row. Only "B" remains, and the highest id
        // is still 1.
        bdados.IncluirAnaliseSolo(new visita_analise_solo { id = 1, visita = 3, amostra = "B" });
        Assert.Equal("B", bdados.LerAnaliseVisita(3).amostra);
        Assert.Equal(1L, bdados.PrxAnaliseSolo());
        bdados.GravarCfg(new cfg { servidor = "a" });
        bdados.GravarCfg(new cfg { servidor = "b" });
        Assert.Equal("b", bdados.LeCfg().servidor);
        // The delete succeeds but removes nothing, because the "a" row was already replaced. The
        // one configuration row is still there.
        Assert.True(bdados.ExecutarCMD("DELETE FROM cfg WHERE servidor = 'a';"));
        Assert.NotNull(bdados.LeCfg());
    }

    [Fact]
    public void OpenVisitsLeaveOutTheDoneOnesAndGoByDate()
    {
        Novo();
        bdados.GravarVisita(new visita { id = 1, data = new DateTime(2026, 12, 20), feita = "X" });
        bdados.GravarVisita(new visita { id = 2, data = new DateTime(2026, 12, 10), feita = "S" });
        bdados.GravarVisita(new visita { id = 3, data = new DateTime(2026, 12, 15), feita = "N" });
        bdados.GravarVisita(new visita { id = 4, data = new DateTime(2026, 12, 18) });
        // Only the "S" row is left out; a null feita still counts as open. The rest come by date:
        // the 15th, 18th and 20th give ids 3, 4 and 1.
        Assert.Equal(new long[] { 3, 4, 1 }, bdados.ListarVisitasEmAberto().Select(v => v.id));
    }

    [Fact]
    public void SearchesMatchAnyNamePartIgnoringCase()
    {
        ComDados();
        bdados.GravarCliente(new cliente { id = 2, nome = "Maria Oliveira", fantasia = "Sítio Santa Rita" });
        bdados.GravarDefensivo(new defensivos { registro = "1001", marca = "Glifosato Forte", ingredientes = "glifosato" });
        bdados.GravarLote(new lotes { id = 103, propriedade = 11, cultura = 99 });
        Assert.Equal(2, bdados.ListarClientes("SANTA").Single().id);
        // "SANTA" matches a fantasia and "pereira" matches a nome, both ignoring case.
        Assert.Equal(1, bdados.ListarClientes("pereira").Single().id);
        Assert.Equal("1003", bdados.ListarDefensivosPrincipio("CLORANT").Single().registro);
        Assert.Equal("1001", bdados.ListarDefensivosNome("forte").Single().registro);
        Assert.Equal(3, bdados.ListarPlantas("buv").Single().id);
        Assert.Equal(2, bdados.ListarInsetos("frugiperda").Single().id);
        Assert.Empty(bdados.ListarInsetos("buva"));
        // Crop names are filled in for plots 101, 102 and 103. Crop 99 has no row, so it gives an
        // empty string.
        Assert.Equal(new[] { "Milho", "Soja", "" }, bdados.ListarLotes(11).Select(l => l.cultura));
    }

    [Fact]
    public void ErrorsLeaveTheMessageInResultado()
    {
        Novo();
        // A failing command returns false and leaves the database error text in resultado. An
        // update that matches no rows still returns true.
        Assert.False(bdados.ExecutarCMD("UPDATE nada SET x = 1;"));
        Assert.Contains("no such table", bdados.resultado);
        Assert.True(bdados.ExecutarCMD("UPDATE visita SET obs = 'x' WHERE id = 42;"));
        Assert.True(bdados.ExecutarCMD("DROP TABLE cliente;"));
        // After a table is gone, a listing returns null rather than an empty list.
        Assert.Null(bdados.ListarClientes("a"));
        Assert.Contains("no such table: cliente", bdados.resultado);
        // CriarDB returns false when the database folder cannot be used.
        pub.localdados = "/proc/quavonia";
        Assert.False(bdados.CriarDB());
    }
}
