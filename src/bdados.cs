/*
 * Keeps the app's local SQLite data behind one shared sqlite-net connection held in db, which
 * CriarDB opens and which every other method uses, so CriarDB has to run first. Writes and
 * commands go through Executar and reads go through Ler. Both catch any exception, store its
 * message in resultado, and return false or null. Neither clears resultado on success, so it keeps
 * the last error message. The Prx* methods call Maior outside that guard, so their exceptions
 * reach the caller instead of landing in resultado.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;

namespace QuavoNia
{
    // Banco de dados local do aparelho (SQLite). Em erro, resultado guarda a mensagem: um bool volta false,
    // um Listar* ou Ler* volta null.
    public static class bdados
    {
        public static string resultado = "";
        private static SQLiteConnection db;

        public static bool CriarDB()
        {
            return Executar(() =>
            {
                Directory.CreateDirectory(pub.localdados);
                // Closes any connection from an earlier call before replacing it, so calling
                // CriarDB again reopens the file rather than leaving the old connection open.
                db?.Close();
                db = new SQLiteConnection(Path.Combine(pub.localdados, "agrovisitas.db3"));
                // sqlite-net creates each missing table and adds the columns that a class has and
                // its table lacks; rows already stored stay.
                db.CreateTables(CreateFlags.None, typeof(cfg), typeof(cliente), typeof(lotes), typeof(propriedades), typeof(culturas),
                    typeof(variantes), typeof(defensivos), typeof(pragas_insetos), typeof(pragas_plantas), typeof(visita),
                    typeof(visita_analise_solo), typeof(visita_colheira), typeof(visita_ervas_daninhas), typeof(visita_insetos_pragas),
                    typeof(visita_pluviometria), typeof(visita_tratamento), typeof(visita_tratamento_produtos),
                    typeof(visitas_condicoes_gerais), typeof(visita_fotos));
            });
        }

        private static bool Executar(Action comando)
        {
            try
            {
                comando();
                return true;
            }
            catch (Exception e)
            {
                resultado = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Null also comes back when the read itself finds nothing, as Find or FirstOrDefault do on
        /// a missing row, so a null result alone does not mean an error occurred.
        /// </summary>
        private static T Ler<T>(Func<T> leitura) where T : class
        {
            try
            {
                return leitura();
            }
            catch (Exception e)
            {
                resultado = e.Message;
                return null;
            }
        }

        // inclui ou substitui pela chave primária
        private static bool Gravar(object registro) => Executar(() => db.InsertOrReplace(registro));

        // maior id da tabela, 0 quando vazia
        private static long Maior(string tabela) => db.ExecuteScalar<long>("SELECT COALESCE(MAX(id), 0) FROM " + tabela);

        /// <summary>
        /// Wraps the text in % so LIKE matches it anywhere in a column: "soja" becomes "%soja%",
        /// while a null or empty text gives "%%", which matches every non-null value. Each ?1 in
        /// the callers' SQL reuses this one argument, and SQLite's LIKE ignores case only for ASCII
        /// letters.
        /// </summary>
        private static List<T> Pesquisar<T>(string sql, string texto) where T : new() => Ler(() => db.Query<T>(sql, "%" + texto + "%"));

        /// <summary>
        /// The row count from Execute is dropped, so true only means the statement did not throw.
        /// </summary>
        public static bool ExecutarCMD(string sql) => Executar(() => db.Execute(sql));

        //configuração: uma só linha
        public static cfg LeCfg() => Ler(() => db.Table<cfg>().FirstOrDefault());
        /// <summary>
        /// The delete and the insert share one transaction, so if the insert throws, sqlite-net
        /// rolls back and the previous settings row is kept.
        /// </summary>
        public static bool GravarCfg(cfg configura) => Executar(() => db.RunInTransaction(() =>
        {
            db.DeleteAll<cfg>();
            db.Insert(configura);
        }));

        //importação
        public static bool GravarCliente(cliente registro) => Gravar(registro);
        /// <summary>
        /// InsertOrReplace replaces a stored row that has the same primary key value, so importing
        /// a record again updates it instead of adding a second row.
        /// </summary>
        public static bool GravarLote(lotes registro) => Gravar(registro);
        public static bool GravarPropriedade(propriedades registro) => Gravar(registro);
        public static bool GravarCultura(culturas registro) => Gravar(registro);
        public static bool GravarDefensivo(defensivos registro) => Gravar(registro);
        public static bool GravarInsetos(pragas_insetos registro) => Gravar(registro);
        public static bool GravarPlantas(pragas_plantas registro) => Gravar(registro);
        public static bool GravarVariantes(variantes registro) => Gravar(registro);

        //visita
        public static bool GravarVisita(visita registro) => Gravar(registro);
        public static bool GravarChuva(visita_pluviometria registro) => Gravar(registro);
        public static bool GravarCondicoesGerais(visitas_condicoes_gerais registro) => Gravar(registro);
        public static bool IncluirAnaliseSolo(visita_analise_solo registro) => Gravar(registro);
        public static bool IncluirErvaDaninha(visita_ervas_daninhas registro) => Gravar(registro);
        public static bool IncluirInsetos(visita_insetos_pragas registro) => Gravar(registro);
        public static bool IncluirProduto(visita_tratamento_produtos registro) => Gravar(registro);
        public static bool IncluirTratamento(visita_tratamento registro) => Gravar(registro);
        public static bool IncluirFoto(visita_fotos registro) => Gravar(registro);

        /// <summary>
        /// Largest stored visit id plus one: an empty table gives 1, and a highest id of 7 gives 8.
        /// </summary>
        public static long PrxVisita() => Maior("visita") + 1;
        /// <summary>
        /// Unlike PrxVisita, this and the methods below return the largest stored id itself,
        /// without adding one: 0 on an empty table, 12 when 12 is the highest.
        /// </summary>
        public static long PrxAnaliseSolo() => Maior("visita_analise_solo");
        public static long PrxChuva() => Maior("visita_pluviometria");
        public static long PrxErvaDaninha() => Maior("visita_ervas_daninhas");
        public static long PrxInseto() => Maior("visita_insetos_pragas");
        public static long PrxProduto() => Maior("visita_tratamento_produtos");
        public static long PrxTratamento() => Maior("visita_tratamento");
        public static long PrxFoto() => Maior("visita_fotos");

        /// <summary>
        /// COALESCE turns a null feita into '', so visits never marked count as open; without it,
        /// NULL &lt;&gt; 'S' yields NULL and those rows would be left out.
        /// </summary>
        public static List<visita> ListarVisitasEmAberto() => Ler(() => db.Query<visita>("SELECT * FROM visita WHERE COALESCE(feita, '') <> 'S' ORDER BY data, id"));
        public static List<cliente> ListarClientes(string texto) => Pesquisar<cliente>("SELECT * FROM cliente WHERE nome LIKE ?1 OR fantasia LIKE ?1 ORDER BY nome", texto);
        public static List<propriedades> ListarPropriedade(long cliente) => Ler(() => db.Query<propriedades>("SELECT * FROM propriedades WHERE cliente = ? ORDER BY nome", cliente));
        /// <summary>
        /// The LEFT JOIN keeps lots whose culture id matches no row in culturas, and COALESCE gives
        /// them an empty culture name; only id and cultura are selected into listalotes.
        /// </summary>
        public static List<listalotes> ListarLotes(long propriedade) => Ler(() => db.Query<listalotes>(
            "SELECT l.id, COALESCE(c.nomecomum, '') AS cultura FROM lotes l LEFT JOIN culturas c ON c.id = l.cultura WHERE l.propriedade = ? ORDER BY l.id", propriedade));
        /// <summary>
        /// Trim runs before Pesquisar is entered, so a null argument throws here, outside the catch
        /// in Ler, and resultado is left unchanged; " milho " is searched as "%milho%".
        /// </summary>
        public static List<defensivos> ListarDefensivosNome(string marca) => Pesquisar<defensivos>("SELECT * FROM defensivos WHERE marca LIKE ?1 ORDER BY marca", marca.Trim());
        public static List<defensivos> ListarDefensivosPrincipio(string principio) => Pesquisar<defensivos>("SELECT * FROM defensivos WHERE ingredientes LIKE ?1 ORDER BY marca", principio.Trim());
        public static List<pragas_plantas> ListarPlantas(string texto) => Pesquisar<pragas_plantas>(
            "SELECT * FROM pragas_plantas WHERE especie LIKE ?1 OR nomecomum LIKE ?1 OR nomecomum1 LIKE ?1 OR nomecomum2 LIKE ?1 OR nomecomum3 LIKE ?1 ORDER BY especie", texto);
        public static List<pragas_insetos> ListarInsetos(string texto) => Pesquisar<pragas_insetos>(
            "SELECT * FROM pragas_insetos WHERE especie LIKE ?1 OR nomecomum1 LIKE ?1 OR nomecomum2 LIKE ?1 ORDER BY especie", texto);

        public static visita LerVisita(long id) => Ler(() => db.Find<visita>(id));
        public static lotes LerLote(long id) => Ler(() => db.Find<lotes>(id));
        public static propriedades LerPropriedade(long id) => Ler(() => db.Find<propriedades>(id));
        public static cliente LerCliente(long id) => Ler(() => db.Find<cliente>(id));
        public static culturas LerCultura(long id) => Ler(() => db.Find<culturas>(id));
        public static variantes LerVariantes(long id) => Ler(() => db.Find<variantes>(id));
        /// <summary>
        /// Here the id is a string, matched by a query on the id column; FindWithQuery gives the
        /// first matching row or null.
        /// </summary>
        public static pragas_plantas LerPlantas(string id) => Ler(() => db.FindWithQuery<pragas_plantas>("SELECT * FROM pragas_plantas WHERE id = ?", id));
        public static pragas_insetos LerInsetos(string id) => Ler(() => db.FindWithQuery<pragas_insetos>("SELECT * FROM pragas_insetos WHERE id = ?", id));
        public static defensivos LocalizarDefensivo(string registro) => Ler(() => db.Find<defensivos>(registro));

        //dados da visita
        public static visitas_condicoes_gerais LerCondicoesGerais(long visita) => Ler(() => db.Find<visitas_condicoes_gerais>(visita));
        /// <summary>
        /// FindWithQuery returns only the first row for this visit, and with no ORDER BY, SQLite
        /// decides which row that is when a visit has several.
        /// </summary>
        public static visita_analise_solo LerAnaliseVisita(long visita) => Ler(() => db.FindWithQuery<visita_analise_solo>("SELECT * FROM visita_analise_solo WHERE visita = ?", visita));
        public static visita_tratamento LerTratamento(long visita) => Ler(() => db.FindWithQuery<visita_tratamento>("SELECT * FROM visita_tratamento WHERE visita = ?", visita));
        /// <summary>
        /// ORDER BY id DESC makes the most recently inserted photo win when several rows share the
        /// same visit and seq.
        /// </summary>
        public static visita_fotos LerFoto(long visita, int seq) => Ler(() => db.FindWithQuery<visita_fotos>("SELECT * FROM visita_fotos WHERE visita = ? AND seq = ? ORDER BY id DESC", visita, seq));
        public static List<visita_fotos> ListarFotos(long visita) => Ler(() => db.Query<visita_fotos>("SELECT * FROM visita_fotos WHERE visita = ? ORDER BY seq, id", visita));
        public static List<visita_ervas_daninhas> ListarErvasDaninhas(long visita) => Ler(() => db.Query<visita_ervas_daninhas>("SELECT * FROM visita_ervas_daninhas WHERE visita = ? ORDER BY id", visita));
        public static List<visita_insetos_pragas> ListarInsetosVisita(long visita) => Ler(() => db.Query<visita_insetos_pragas>("SELECT * FROM visita_insetos_pragas WHERE visita = ? ORDER BY id", visita));
        public static List<visita_pluviometria> ListarChuvas(long visita) => Ler(() => db.Query<visita_pluviometria>("SELECT * FROM visita_pluviometria WHERE visita = ? ORDER BY data, id", visita));
        public static List<visita_tratamento_produtos> ListarProdutos(long visita) => Ler(() => db.Query<visita_tratamento_produtos>("SELECT * FROM visita_tratamento_produtos WHERE visita = ? ORDER BY ordem, id", visita));

        /// <summary>
        /// Delete returns a row count that Executar ignores, so an id that matches no row still
        /// gives true.
        /// </summary>
        public static bool ExcluirErvaDaninha(long id) => Executar(() => db.Delete<visita_ervas_daninhas>(id));
        public static bool ExcluirInseto(long id) => Executar(() => db.Delete<visita_insetos_pragas>(id));
    }
}
