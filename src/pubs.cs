/*
 * Shared static state and helpers for an Android app, plus four screens that each let the user
 * pick one record. Database queries are wrapped in a JSON envelope (a function name and the Base64
 * text of the SQL) and posted to the configured server. The raw reply is left in pub.txtretorno
 * for the caller to parse, and failures leave their message in pub.erro. The selection screens
 * read their input from pub.filtro and hand the choice back through pub.idsel and pub.txtsel just
 * before Finish, so the calling screen must read those fields after the picker closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.IO;
using System.Data;
using System.Net.Http;
using System.Net.Mail;
using Newtonsoft.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Widget;
using System.Data.Common;
using Android.Graphics;
using System.Security.Cryptography;
using System.Runtime;

namespace QuavoNia
{
    /// <summary>
    /// Holds application-wide values as static fields, so every screen and helper sees and
    /// overwrites the same copy.
    /// </summary>
    public static class pub
    {
        /// <summary>
        /// Replaced with a fresh, empty retorno on every successful AcessarApi call.
        /// </summary>
        public static retorno dados;
        public static cfg  configura; // dados global do aplicativos
        /// <summary>
        /// Written by the Task.Run lambdas in APILer and APIExecutar, so each call overwrites the
        /// last outcome.
        /// </summary>
        public static bool result; // retorno de funções
        public static AlertDialog.Builder alerta;
        public static Dialog dialogo;
        public  static string erro = "";
        public static string txtretorno= ""; // retorno da api
        public static string servidor = ""; // URL do servidor
        public static string idapp = ""; 
        public static long idprof = 0; // profissional logado

        /// <summary>
        /// Output of the selection screens: the chosen id, with its display text in txtsel; 0 and
        /// "" mean nothing was chosen.
        /// </summary>
        public static long idsel = 0;  // selecionados para telas
        public static string txtsel = "";
        public static string regsel = ""; // donos ou fazendas

        public static long visitasel = 0; // visita selecionada 

        public static long tratamentosel = 0;  // tratamento selecionado

        public static string tinfesta = ""; // tipo infestacao selecionado 

        public static string qualfoto = ""; // foto selecionada 

        public static int idfoto = 0; // número da infestação ou consulta

        /// <summary>
        /// Input to the selection screens: the search text for selcliente, or the numeric parent id
        /// that sellote and selpropriedade parse with Int64.Parse.
        /// </summary>
        public static string filtro = "";

        public static string localdados = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

        public static string versao = "2.02"; // versão do APP

        /// <summary>
        /// True when double.Parse accepts the text under the current culture; null, empty and
        /// non-numeric text all end in the catch and return false.
        /// </summary>
        public static bool ENumerico(string text)
        {
            try
            {
                double d = double.Parse(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //nome de banco entre crases no comando SQL, como o servidor o lê
        public static string Banco(string nome)
        {
            // Doubling each backtick keeps a name from closing the quotes early, e.g. a`b becomes
            // `a``b`.
            return "`" + nome.Replace("`", "``") + "`";
        }

        public static async Task<bool> AcessarApi(string envio, int tempo = 0)
        {
            string url = "";
            try
            {
                servidor = configura.servidor.Trim();
                HttpClient cliente = new HttpClient();
                cliente.Timeout = TimeSpan.FromSeconds(240);
                StringContent parametros = new StringContent(envio, System.Text.Encoding.UTF8, "application/json");
                url = "http://" + servidor + "/api/api.php";
                // The url variable is reused here to hold the reply body.
                url = cliente.PostAsync(url, parametros).Result.Content.ReadAsStringAsync().Result;
                txtretorno= url;
                dados = new retorno();
                return(true);
            }
            catch (Exception e)
            {
                txtretorno = "";
                gravarelog("API", e.Message, e.ToString());
                erro = e.Message;
                return(false);
            }
        }

        /// <summary>
        /// Sends a read query and reports success only if the call completed and the reply carries
        /// no error marker. The reply text itself stays in pub.txtretorno for the caller to parse.
        /// </summary>
        public static bool APILer(string query)
        {
            string envio = "";
            try
            {
                envio = "{ \"funcao\" : \"LER\", \"comando\" : \"" + TextoTo64(query) + "\" }";
                // The call runs on a thread-pool task and this thread waits with no time limit;
                // the outcome travels through the shared static result field.
                Task.Run(() => result = AcessarApi(envio).Result).Wait();
                if (!result)
                {
                    erro = "Erro api... " + erro;
                    gravarelog("APILer", "Erro api...", "");
                    return (false);
                }
                // Any occurrence of "erro" in quotes anywhere in the reply counts as a failure,
                // whatever JSON it sits in.
                if (txtretorno.IndexOf("\"erro\"") != -1)
                {
                    erro = "APILEr: "+txtretorno;
                    gravarelog("comunic", txtretorno, "");
                    return (false);
                }
                System.GC.Collect();
                return (true);
            }
            catch (Exception e)
            {
                gravarelog("APILer", e.Message, e.ToString());
                erro = e.Message;
                return (false);
            }
        }

        /// <summary>
        /// Same flow as APILer with function EXECUTAR, but the wait here is bounded.
        /// </summary>
        public static bool APIExecutar(string query)
        {
            string envio = "";
            try
            {
                envio = "{ \"funcao\" : \"EXECUTAR\", \"comando\" : \"" + TextoTo64(query) + "\" }";
                // If the task is still running after 240000 ms (the same 240 s as the HttpClient
                // timeout), the wait returns false and the call is treated as failed.
                if (!Task.Run(() => result = AcessarApi(envio).Result).Wait(240000))
                {
                    result = false;
                }
                if (!result)
                {
                    erro = "APIExec... "+erro;
                    gravarelog("APIExec", "Erro api..", "Erro api...");
                    return(false);
                }
                if (txtretorno.IndexOf("\"erro\"") != -1)
                {
                    erro = "APIExec: "+txtretorno;
                    gravarelog("APIExec", txtretorno, "");
                    return (false);
                }
                System.GC.Collect();
                return (true);
            }
            catch (Exception e)
            {
                gravarelog("APIExec", e.Message, e.ToString());
                erro = e.Message;
                return (false);
            }
        }

        public static void gravarelog(string modulo, string merro, string derro)
        {
            System.GC.Collect();
        }

        /// <summary>
        /// Writes the text into the MyDocuments folder under the given file name, replacing any
        /// existing file.
        /// </summary>
        public static bool arq_gravar(string arquivo, string dados)
        {
            try
            {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string filename = System.IO.Path.Combine(path, arquivo);
            File.WriteAllText(filename, dados);
            return(true);
            }
            catch (Exception e)
            {
                gravarelog("arq_gravar", e.Message, e.ToString());
                return(false);
            }
        }

        /// <summary>
        /// Loads the schema before the data. DataTable.ReadXml cannot infer columns on its own, so
        /// the data text fails without the schema text. Returns null and sets erro on any failure.
        /// </summary>
        public static DataTable MontarTabela(string xsd, string xml)
        {
            TextReader tr;
            try
            {
                DataTable dt = new DataTable();
                tr = new StringReader(xsd);
                dt.ReadXmlSchema(tr);
                tr = new StringReader(xml);
                dt.ReadXml(tr);
                tr.Dispose();
                return (dt);
            }
            catch (Exception e)
            {
                erro = e.Message;
                gravarelog("MontarTabela", e.Message, e.ToString());
                return (null);
            }
        }

        /// <summary>
        /// StreamWriter's default encoding is UTF-8 without a byte-order mark, so the result is the
        /// Base64 of the text's UTF-8 bytes, e.g. "ab" gives "YWI=".
        /// </summary>
        public static string TextoTo64(string texto)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter streamwriter = new StreamWriter(ms);
            try
            {
                streamwriter.Write(texto);
                streamwriter.Flush();
                return(Convert.ToBase64String(ms.ToArray()));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return("");
            }
        }

        /// <summary>
        /// Reverses TextoTo64. Text that is not valid Base64 throws FormatException inside the try,
        /// so the result is "".
        /// </summary>
        public static string TextoFrom64(string texto)
        {
            MemoryStream ms = new MemoryStream();
            StreamReader streamreader = new StreamReader(ms);
            try
            {
                // The stream and reader made above are replaced here by ones over the decoded
                // bytes.
                ms = new MemoryStream(Convert.FromBase64String(texto));
                streamreader = new StreamReader(ms);
                return(streamreader.ReadToEnd());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return("");
            }
        }

        /// <summary>
        /// Builds a license code from a CNPJ and a MAC text. It extends the CNPJ, pads the shorter
        /// of the two strings to the same length and interleaves them one character at a time. The
        /// result is then hashed with MD5. Any failure, such as a non-digit in the CNPJ or a null
        /// MAC, returns "".
        /// </summary>
        public static string CalcularLicenca(string pCNPJ, string pmac)
        {
            string vCNPJ, lMacC, Validacao, ExtrairNumerico = "JanusTecno";
            int p, i;
            int r, max;

            try
            {
                // Estende o CNPJ com caracteres da chave
                vCNPJ = pCNPJ.Trim();
                // The loop bound is taken before the loop, so only the original digits are walked
                // even though vCNPJ grows. Each digit d appends the character at index d of the
                // key string, so "12" becomes 4 characters long.
                max = vCNPJ.Length;
                for (i = 0; i < max; i++)
                {
                    r = int.Parse(vCNPJ.Substring(i, 1));
                    vCNPJ = vCNPJ + ExtrairNumerico.Substring(r, 1);
                }

                // Completa Mac-Address
                lMacC = pmac;
                // Whichever string is shorter is padded: the CNPJ with '_' when the MAC is longer,
                // otherwise the MAC with '-'. With equal lengths the MAC gets an empty pad.
                max = vCNPJ.Length - pmac.Length;
                if (max < 0)
                {
                    max = max * -1;
                    vCNPJ = vCNPJ + new string('_', max);
                }
                else
                {
                    lMacC = lMacC + new string('-', max);
                }

                // Intercalar Mac e CNPJ
                Validacao = "";
                // Takes a MAC character, then a CNPJ character, e.g. MAC "AB" with extended CNPJ
                // "1x" gives "A1Bx".
                for (i = 0; i < vCNPJ.Length; i++)
                {
                    Validacao = Validacao + lMacC.Substring(i, 1) + vCNPJ.Substring(i, 1);
                }

                // Converter do formato String para Md5
                vCNPJ = Validacao;
                MD5CryptoServiceProvider M = new MD5CryptoServiceProvider();
                byte[] B, H;
                B = System.Text.Encoding.ASCII.GetBytes(vCNPJ);
                H = M.ComputeHash(B);
                vCNPJ = "";
                p = 0;
                // MD5 yields 16 bytes. Each becomes two uppercase hex digits, with a dash after
                // every second byte except the last, giving 8 groups of 4 hex characters and 7
                // dashes, 39 characters in all.
                for (i = 0; i <= H.Length - 1; i++)
                {
                    vCNPJ = vCNPJ + H[i].ToString("X2");
                    p++;
                    if (p == 2)
                    {
                        if (i < H.Length - 1)
                        {
                            vCNPJ = vCNPJ + "-";
                        }
                        p = 0;
                    }
                }
                return (vCNPJ);
            }
            catch (Exception e)
            {
                gravarelog("CalcularLicenca", e.Message, e.ToString());
                return("");
            }
        } // Fim do Cálculo da Licença

        public static async void Compartilhar(string arquivo)
        {

        }

        /// <summary>
        /// The builder and dialog are kept in the static alerta and dialogo fields. The OK handler
        /// disposes whatever those fields hold when it is pressed.
        /// </summary>
        public static void Alerta(Android.Content.Context contexto, string msg)
        {
            try
            {
                alerta = new Android.App.AlertDialog.Builder(contexto);
                alerta.SetTitle("AVISO!!");
                alerta.SetMessage(msg);
                alerta.SetPositiveButton(" OK ", (senderAlert, args) =>
                {
                    dialogo.Dispose();
                    alerta.Dispose();
                    System.GC.Collect();
                });
                dialogo = alerta.Create();
                dialogo.Show();
            }
            catch (Exception e)
            {
                erro = e.Message;
                return;
            }
        }

        /// <summary>
        /// Scales by width alone. The target width is filled and the image keeps its aspect ratio,
        /// aligned to the bottom edge. For example, a 200x100 original into 100x100 gives a scale
        /// of 0.5, a drawn height of 50 and py = 50. The top half stays transparent.
        /// </summary>
        public static Bitmap Reescalar(Bitmap original, int largura, int altura)
        {
            try
            {
                Bitmap rBitmap = Bitmap.CreateBitmap(largura, altura, Bitmap.Config.Argb8888);
                float xAtual = original.Width;
                float yAtual = original.Height;
                Canvas tela = new Canvas(rBitmap);
                float ftela = largura / xAtual;
                float px = 0;
                float py = altura - yAtual * ftela;
                Matrix mMatrix = new Matrix();
                mMatrix.PostTranslate(px, py);
                // PreScale applies before the earlier PostTranslate, so points are scaled first
                // and then moved down by py.
                mMatrix.PreScale(ftela, ftela);
                Paint paint = new Paint();
                paint.FilterBitmap = true;
                tela.DrawBitmap(original, mMatrix, paint);
                return(rBitmap);
            }
            catch (Exception e)
            {
                erro = e.Message;
                return(null);
            }
        }

        public static Bitmap Rotacionar(Bitmap original, float graus)
        {
            try
            {
                Matrix Matrix = new Matrix();
                Matrix.PostRotate(graus);
                // With a rotation matrix, CreateBitmap sizes the new bitmap to the rotated bounds,
                // and true turns on filtering.
                return(Bitmap.CreateBitmap(original, 0, 0, original.Width, original.Height, Matrix, true));
            }
            catch (Exception e)
            {
                erro = e.Message;
                return(null);
            }
        }

        /// <summary>
        /// Saves the bitmap as PNG, creating or overwriting the file. PNG is lossless, so the
        /// quality value of 100 has no effect. Only IOException is caught; other exceptions reach
        /// the caller.
        /// </summary>
        public static bool GravarFoto (Bitmap bm, string onde)
        {
            try
            {
                using FileStream fs = new FileStream(onde, FileMode.Create);
                bm.Compress(Bitmap.CompressFormat.Png, 100, fs);
                fs.Close();
                return(true);
            }
            catch (System.IO.IOException e)
            {
                erro = e.Message;
                return(false);
            }
        }
    }

    /// <summary>
    /// Four text fields. pub.dados is reset to an empty instance of this type after each successful
    /// AcessarApi call.
    /// </summary>
    public class retorno
    {
        public string msg { get; set; }
        public string erro { get; set; }
        public string xsd { get; set; }
        public string xml { get; set; }
    }

    /// <summary>
    /// Lets the user search clients by name. The choice goes back through pub.idsel and pub.txtsel.
    /// </summary>
    [Activity(Label = "Selecionar Cliente", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class selcliente : Activity
    {
        TextView tvoltar;
        EditText epesquisar;
        Button bpesquisar;
        ListView lista;
        List<cliente> lclies;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layoutcliente);
            tvoltar = FindViewById<TextView>(Resource.Id.tvoltar);
            // Backing out clears the selection so the caller sees 0 and "".
            tvoltar.Click += delegate
            {
                pub.idsel = 0;
                pub.txtsel = "";
                this.Finish();
            };
            epesquisar = FindViewById<EditText>(Resource.Id.ecpesquisar);
            bpesquisar = FindViewById<Button>(Resource.Id.bpesquisar);
            bpesquisar.Click += delegate
            {
                PovoarClientes();
            };
            lista = FindViewById<ListView>(Resource.Id.lista);
            // A filter set by the calling screen is copied into the search box and searched at
            // once.
            if (pub.filtro.Trim() != "")
            {
                epesquisar.Text = pub.filtro.Trim();
                PovoarClientes();
            }
        }

        /// <summary>
        /// An empty search does nothing. A null list from bdados.ListarClientes shows
        /// bdados.resultado in an alert.
        /// </summary>
        private void PovoarClientes()
        {
            try
            {
                if (epesquisar.Text.Trim() == "")
                {
                    return;
                }
                lclies = bdados.ListarClientes(epesquisar.Text.Trim());
                if (lclies == null)
                {
                    pub.Alerta(this, bdados.resultado);
                    return;
                }
                lista.Adapter = new clienteadapter(this, lclies);
                // Each search adds another ItemClick handler. The first one to run nulls lclies
                // and finishes, and the null check makes the rest return.
                lista.ItemClick += delegate (object s, AdapterView.ItemClickEventArgs e)
                {
                    {
                        if (lclies == null)
                            return;
                        pub.idsel = lclies[e.Position].id;
                        pub.txtsel = lclies[e.Position].nome.Trim();
                        lclies = null;
                        System.GC.Collect();
                        this.Finish();
                    }
                };
            }
            catch (Exception e)
            {
                pub.Alerta(this, e.Message);
                return;
            }
        }
    }

    /// <summary>
    /// Lists the lots of the id held in pub.filtro. With exactly one lot it selects that lot and
    /// closes without showing a list.
    /// </summary>
    [Activity(Label = "sellote")]
    public class sellote : Activity
    {
        TextView tvoltar;
        ListView lista;
        List<listalotes> llotes;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layoutlote);
            tvoltar = FindViewById<TextView>(Resource.Id.tvoltar);
            tvoltar.Click += delegate(object s, EventArgs e)
            {
                pub.idsel = 0;
                pub.txtsel = "";
                this.Finish();
            };
            lista = FindViewById<ListView>(Resource.Id.lista);
            Montar();
            }

        private void Montar()
        {
            try
            {
                // A filter that is not an integer throws here and is shown in the catch's alert.
                llotes = bdados.ListarLotes(Int64.Parse(pub.filtro));
                // A null list closes the screen with the selection cleared.
                if (llotes == null)
                {
                    pub.idsel = 0;
                    pub.txtsel = "";
                    this.Finish();
                    return;
                }
                if (llotes.Count == 1)
                {
                    pub.idsel = llotes[0].id;
                    pub.txtsel = llotes[0].cultura.Trim();
                    llotes = null;
                    System.GC.Collect();
                    this.Finish();
                    return;
                }
                lista.Adapter = new lotesadapter(this, llotes);
                lista.ItemClick += delegate (object s, AdapterView.ItemClickEventArgs e)
                {
                    pub.idsel = llotes[e.Position].id;
                    pub.txtsel = llotes[e.Position].cultura.Trim();
                    llotes = null;
                    System.GC.Collect();
                    this.Finish();
                };

            }
            catch (Exception e)
            {
                pub.Alerta(this, e.Message);
                return;
            }
        }
    }

    /// <summary>
    /// Lists the server's salespeople and stores the chosen one as the logged-in professional.
    /// </summary>
    [Activity(Label = "selprofissional")]
    public class selprofissional : Activity
    {
        ListView lista;
        TextView terro;
        List<profissionais> profs;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layoutprofissional);
            terro = FindViewById<TextView>(Resource.Id.terro);
            lista = FindViewById<ListView>(Resource.Id.lista);
            lista.ItemClick += delegate (object s, AdapterView.ItemClickEventArgs e)
            {
                // The cfg table is emptied before GravarCfg writes the updated configuration, so
                // only the newly written configuration is left.
                bdados.ExecutarCMD("DELETE FROM cfg;");
                pub.configura.profissional = profs[e.Position].id;
                pub.configura.profnome = profs[e.Position].nome.Trim();
                bdados.GravarCfg(pub.configura);
                this.Finish();
            };
            MontarListaProfissionais();
        }

        /// <summary>
        /// Queries the server directly, without APILer. A false call shows pub.erro. Otherwise the
        /// whole reply is parsed as a JSON list of professionals.
        /// </summary>
        private void MontarListaProfissionais()
        {
            bool result = false;
            try
            {
                pub.txtretorno = "";
                // The columns are aliased to the profissionais field names so the JSON reply
                // deserializes into them; the missing ones are filled with empty text.
                string sql = "SELECT Vendedor as id, Nome AS nome, '' AS CPF, '' AS registro, '' AS telefone1, '' AS Telefone2 FROM " +pub.Banco(pub.configura.administrativo)+ ".vendedores ORDER BY Nome;";
                string envio = "{ \"funcao\" : \"LER\", \"comando\" : \"" + pub.TextoTo64(sql) + "\" }";
                // This local result, not pub.result, receives the outcome.
                Task.Run(() => result = pub.AcessarApi(envio).Result).Wait();
                if (!result)
                {
                    terro.Text = pub.erro;
                    return;
                }
                profs = JsonConvert.DeserializeObject<List<profissionais>>(pub.txtretorno);
                lista.Adapter = new profissionaisadapter(this, profs);
            }
            catch (Exception e)
            {
                // A reply that fails to parse lands here, so the raw reply text is shown before
                // the exception message.
                terro.Text = "";
                if (pub.txtretorno.Trim() != "")
                {
                    terro.Text = pub.txtretorno.Trim();
                }
                terro.Text = terro.Text + " / " + e.Message;
            }
        }

    }

    /// <summary>
    /// Works like sellote, but lists the properties of the id in pub.filtro and returns the
    /// property name.
    /// </summary>
    [Activity(Label = "Selecionar Propriedade", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class selpropriedade : Activity
    {
        TextView tvoltar;
        ListView lista;
        List<propriedades> lprops;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layoutpropriedade);
            tvoltar = FindViewById<TextView>(Resource.Id.tvoltar);
            tvoltar.Click += delegate (object s, EventArgs e)
            {
                pub.idsel = 0;
                pub.txtsel = "";
                this.Finish();
            };
            lista = FindViewById<ListView>(Resource.Id.lista);
            Montar();
        }

        private void Montar()
        {
            try
            {
                // A non-numeric filter throws here and is shown in an alert; a null list closes
                // the screen with the selection cleared.
                lprops = bdados.ListarPropriedade(Int64.Parse(pub.filtro));
                if (lprops == null)
                {
                    pub.idsel = 0;
                    pub.txtsel = "";
                    this.Finish();
                    return;
                }
                // A single property is picked without showing the list.
                if (lprops.Count == 1)
                {
                    pub.idsel = lprops[0].id;
                    pub.txtsel = lprops[0].nome.Trim();
                    lprops = null;
                    System.GC.Collect();
                    this.Finish();
                    return;
                }
                lista.Adapter = new propriedadesadapter(this, lprops);
                lista.ItemClick += delegate (object s, AdapterView.ItemClickEventArgs e)
                {
                    pub.idsel = lprops[e.Position].id;
                    pub.txtsel = lprops[e.Position].nome.Trim();
                    lprops = null;
                    System.GC.Collect();
                    this.Finish();
                };

            }
            catch (Exception e)
            {
                pub.Alerta(this, e.Message);
                return;
            }
        }
    }
}
