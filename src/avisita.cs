/*
 * Runs the portrait screen for one field visit, chosen by pub.visitasel. OnCreate loads from the
 * local database through bdados the visit, its lot, property, crop, variant, general conditions
 * and photos, and shows them. Buttons open the sub-screens for soil analysis, rainfall, weeds,
 * insects and treatment, and three camera slots whose pictures flow through OnActivityResult into
 * GravarFoto and pub.GravarFoto. The save button writes the general conditions locally and closes
 * the screen. The menu's export runs ExportarDados, which sends every related record to the
 * central database through pub.APIExecutar, picks server ids with proximaId, and deletes the local
 * rows only when no error was collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AndroidX.Core.Content.PM;
using AndroidX.Core.Content;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Android.Views;
using Android.Content.Res;
using Newtonsoft.Json;
using Java.IO;

namespace QuavoNia
{
    /// <summary>
    /// Every sub-screen opened here uses request code 1 and the camera uses 99; OnActivityResult
    /// tells them apart by that code alone.
    /// </summary>
    [Activity(Label = "Visita", ScreenOrientation = ScreenOrientation.Portrait)]
    public class avisita : Activity
    {
        //campos e objetos da tela
        TextView historico;
        TextView tpropriedade;
        TextView tcultura;
        TextView tdataplantio;
        TextView tarea;
        /// <summary>
        /// Free text of the general conditions, filled from the stored record in OnCreate and read
        /// by the save button.
        /// </summary>
        EditText econdicoes;
        ImageView ifoto1;
        ImageView ifoto2;
        ImageView ifoto3;
        TextView foto1;
        TextView foto2;
        TextView foto3;
        TextView analisesolo;
        TextView pluviometria;
        TextView ervasdaninhas;
        TextView insetospragas;
        TextView tratamento;
        TextView colheita;
        TextView gravar;
        string msg = "";
        /// <summary>
        /// Path the camera writes its full image to; TiraFoto sets it and OnActivityResult reads it
        /// back, so it must not change between the two.
        /// </summary>
        string nomeCache = "";
        /// <summary>
        /// nfoto1 to nfoto3 hold the local file paths of the three general-conditions photos. An
        /// empty value means the slot has no photo: its long press does nothing, and on export its
        /// file name is sent empty.
        /// </summary>
        string nfoto1 = "";
        string nfoto2 = "";
        string nfoto3 = "";
        /// <summary>
        /// Collects error messages across ExportarDados, proximaId and EnviarFoto; the export
        /// treats any non-empty value as failure.
        /// </summary>
        string erros = "";
        /// <summary>
        /// Copy of the visit's feita flag; the value "X" makes ExportarDados give the visit a new
        /// id before sending it.
        /// </summary>
        string modo = "";
        string s = "";

        /// <summary>
        /// Records loaded in OnCreate; during export estavisita also receives the new id in mode X.
        /// </summary>
        visita estavisita;
        lotes estelote;
        propriedades estaprop;
        culturas icultura;
        variantes ivariante;
        visitas_condicoes_gerais icondicoes;
        List<visita_fotos> ifotos;
        /// <summary>
        /// Intent of the sub-screen currently open, released when request code 1 returns.
        /// </summary>
        Intent atividade;
        /// <summary>
        /// Slot, 1 to 3, that the next camera picture goes into; set by the photo captions just
        /// before TiraFoto.
        /// </summary>
        int qualfoto = 0;

        /// <summary>
        /// Binds the views and their handlers first, then loads the data. Loading needs the visit,
        /// its lot, property and crop to exist locally, because their members are read directly,
        /// while the variant and the general conditions may be missing.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.visita);
            // Xamarin.Essentials is initialized with this activity before any of its APIs are
            // used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            historico = FindViewById<TextView>(Resource.Id.historico);
            // Tapping the history label only shows a fixed notice.
            historico.Click += delegate
            {
                pub.Alerta(this, "Não há histórico disponível para este talhão...");
            };
            tpropriedade = FindViewById<TextView>(Resource.Id.tpropriedade);
            tcultura = FindViewById<TextView>(Resource.Id.tcultura);
            tdataplantio = FindViewById<TextView>(Resource.Id.tdataplantio);
            tarea = FindViewById<TextView>(Resource.Id.tarea);
            econdicoes = FindViewById<EditText>(Resource.Id.ecodicoesgerais);
            ifoto1 = FindViewById<ImageView>(Resource.Id.ifoto1);
            // A long press opens the full-size viewer averfoto for slot 1. The path and slot
            // number travel through the shared pub fields rather than intent extras, so they must
            // be set before the activity starts.
            ifoto1.LongClick += delegate
            {
                if(nfoto1.Trim() != "")
                {
                    //chamar activity
                    pub.qualfoto = nfoto1.Trim();
                    pub.idfoto = 1;
                    atividade = new Intent(this, typeof(averfoto));
                    StartActivityForResult(atividade, 1);
                }
            };
            ifoto2 = FindViewById<ImageView>(Resource.Id.ifoto2);
            ifoto2.LongClick += delegate
            {
                if (nfoto2.Trim() != "")
                {
                    //chamar activity
                    pub.qualfoto = nfoto2.Trim();
                    pub.idfoto = 2;
                    atividade = new Intent(this, typeof(averfoto));
                    StartActivityForResult(atividade, 1);
                }
            };
            ifoto3 = FindViewById<ImageView>(Resource.Id.ifoto3);
            ifoto3.LongClick += delegate
            {
                if (nfoto3.Trim() != "")
                {
                    //chamar activity
                    pub.qualfoto = nfoto3.Trim();
                    pub.idfoto = 3;
                    atividade = new Intent(this, typeof(averfoto));
                    StartActivityForResult(atividade, 1);
                }
            };
            foto1 = FindViewById<TextView>(Resource.Id.tfoto1);
            // Tapping the caption takes a new photo for slot 1. qualfoto must be set before
            // TiraFoto, because the camera result reads it to pick the slot.
            foto1.Click += delegate
            {
                qualfoto = 1;
                TiraFoto();
            };
            foto2 = FindViewById<TextView>(Resource.Id.tfoto2);
            foto2.Click += delegate
            {
                qualfoto = 2;
                TiraFoto();
            };
            foto3 = FindViewById<TextView>(Resource.Id.tfoto3);
            foto3.Click += delegate
            {
                qualfoto = 3;
                TiraFoto();
            };
            analisesolo = FindViewById<TextView>(Resource.Id.analisesolo);
            analisesolo.Click += delegate
            {
                //chamar activity
                atividade = new Intent(this, typeof(aanalisesolo));
                StartActivityForResult(atividade, 1);
            };
            pluviometria = FindViewById<TextView>(Resource.Id.pluviometria);
            pluviometria.Click += delegate
            {
                //chamar activity
                atividade = new Intent(this, typeof(apluviometria));
                StartActivityForResult(atividade, 1);
            };
            ervasdaninhas = FindViewById<TextView>(Resource.Id.ervasdaninhas);
            // Weeds and insects open the same ainfestacoes screen; the two buttons differ only in
            // the value left in pub.tinfesta, "P" here and "I" for insects.
            ervasdaninhas.Click += delegate
            {
                //chamar activity
                pub.tinfesta = "P";
                atividade = new Intent(this, typeof(ainfestacoes));
                StartActivityForResult(atividade, 1);
            };
            insetospragas = FindViewById<TextView>(Resource.Id.inceto);
            insetospragas.Click += delegate
            {
                //chamar activity
                pub.tinfesta = "I";
                atividade = new Intent(this, typeof(ainfestacoes));
                StartActivityForResult(atividade, 1);
            };
            tratamento = FindViewById<TextView>(Resource.Id.tratamento);
            tratamento.Click += delegate
            {
                //ativiade
                atividade = new Intent(this, typeof(atratamento));
                StartActivityForResult(atividade, 1);
            };
            // colheita is bound but gets no click handler.
            colheita = FindViewById<TextView>(Resource.Id.colheita);
            gravar = FindViewById<TextView>(Resource.Id.gravarcg);
            // Save reuses the loaded conditions record or creates one, keys it by the visit id,
            // stamps the current time and the three photo paths, stores it through bdados and
            // closes the screen.
            gravar.Click += delegate
            {
                //gravar e sair
                if (icondicoes == null)
                {
                    icondicoes = new visitas_condicoes_gerais();
                }
                icondicoes.id = pub.visitasel;
                icondicoes.condicoes = econdicoes.Text.Trim();
                icondicoes.datacoleta = System.DateTime.Now;
                icondicoes.foto1 = nfoto1;
                icondicoes.foto2 = nfoto2;
                icondicoes.foto3 = nfoto3;
                bdados.GravarCondicoesGerais(icondicoes);
                Finish();
            };
            //obter dados
            estavisita = bdados.LerVisita(pub.visitasel);
            // Load chain: the visit gives the lot, and the lot gives the property, crop and
            // variant; the conditions and the photo list are then read by visit id.
            modo = estavisita.feita;
            estelote = bdados.LerLote(estavisita.lote);
            estaprop = bdados.LerPropriedade(estelote.propriedade);
            icultura = bdados.LerCultura(estelote.cultura);
            ivariante = bdados.LerVariantes(estelote.variante);
            icondicoes = bdados.LerCondicoesGerais(pub.visitasel);
            ifotos = bdados.ListarFotos(pub.visitasel);
            // Stored photo paths are trimmed, so a loaded record must carry non-null foto1 to
            // foto3.
            if(icondicoes != null)
            {
                nfoto1 = icondicoes.foto1.Trim();
                nfoto2 = icondicoes.foto2.Trim();
                nfoto3 = icondicoes.foto3.Trim();
            }
            // Each stored photo is drawn into its slot by its seq, and the loop waits for each one
            // before starting the next.
            if(ifotos != null)
            {
                for (int i = 0; i < ifotos.Count; i++)
                {
                    MostrarFotos(ifotos[i].seq, ifotos[i].foto).Wait();
                }
            }
            //mostrar resultados
            tpropriedade.Text = estaprop.nome.Trim();
            // Example: crop "Soja" with variant "A1" shows "Cultura: Soja / A1"; without a variant
            // it shows "Cultura: Soja".
            s = "Cultura: " + icultura.nomecomum.Trim();
            if(ivariante != null)
            {
                s = s + " / " + ivariante.denominacao.Trim();
            }
            tcultura.Text = s;
            // The date is shown as day/month/year. The area has two decimals in the device
            // culture, so 12.5 shows as "12.50" or "12,50".
            tdataplantio.Text = "Data Plantio: " + estelote.datasemeia.ToString("dd/MM/yyyy");
            tarea.Text = "Área Plantada: " + estelote.areaplantada.ToString("0.00");
            if(icondicoes != null)
            {
                econdicoes.Text = icondicoes.condicoes.Trim();
            }
        }
        /// <summary>
        /// Only request codes 1 and 99 are acted on. Any exception is shown as an alert and does
        /// not propagate.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            Bitmap bm;
            try
            {
                System.GC.Collect();
                //visual das fotos
                //apagar estoque de telas e retornar
                if (requestCode == 1)
                {
                    // Code 1 comes back from any sub-screen or from the photo viewer; its result
                    // code and data are ignored, and only the stored intent is released.
                    atividade.Dispose();
                    atividade = null;
                    System.GC.Collect();
                    return;
                }
                // 99 is the camera. A capture that does not return Ok leaves the slots and paths
                // unchanged.
                if (requestCode == 99)
                {
                    if (resultCode == Result.Ok)
                    {
                        string nfoto = "";
                        // The full-size picture is decoded from the camera file. The thumbnail for
                        // every slot is scaled to the first slot's current view size and then
                        // turned 90 degrees.
                        bm = BitmapFactory.DecodeFile(nomeCache);
                        int wi = ifoto1.Width;
                        int he = ifoto1.Height;
                        Bitmap bmr = pub.Reescalar(bm, wi, he);
                        bmr = pub.Rotacionar(bmr, 90);
                        // Target folder for the saved copy. The switch appends a name such as
                        // v00000042_cg01.jpg for visit 42 in slot 1.
                        nfoto = pub.localdados;
                        if(bm != null)
                        {
                            switch (qualfoto)
                            {
                                case 1:
                                    ifoto1.SetImageBitmap(bmr);
                                    nfoto = System.IO.Path.Combine(nfoto, "v" + pub.visitasel.ToString("00000000") + "_cg01.jpg");
                                    nfoto1 = nfoto;
                                    // The full-size bitmap, not the thumbnail, goes into the local
                                    // photo table as slot 1; pub.GravarFoto below then writes the
                                    // same bitmap to the file path.
                                    GravarFoto(bm, 1).Wait();
                                    break;
                                case 2:
                                    ifoto2.SetImageBitmap(bmr);
                                    nfoto = System.IO.Path.Combine(nfoto, "v" + pub.visitasel.ToString("00000000") + "_cg02.jpg");
                                    nfoto2 = nfoto;
                                    GravarFoto(bm, 2).Wait();
                                    break;
                                case 3:
                                    ifoto3.SetImageBitmap(bmr);
                                    nfoto = System.IO.Path.Combine(nfoto, "v" + pub.visitasel.ToString("00000000") + "_cg03.jpg");
                                    nfoto3 = nfoto;
                                    GravarFoto(bm, 3).Wait();
                                    break;
                            }
                            // If qualfoto is not 1 to 3, nfoto is still the bare folder path when
                            // it is passed here.
                            pub.GravarFoto(bm, nfoto);
                        }
                        // References to the large bitmaps are dropped and a collection is forced
                        // to free their memory.
                        bmr = null;
                        bm = null;
                        System.GC.Collect();
                    }
                }
            }
            catch (System.Exception ex)
            {
                pub.Alerta(this, ex.Message);
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.visita_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Export asks for confirmation first; Voltar closes the screen without saving the
        /// conditions text.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MenuEditaExportar:
                    ExportarDadosConfirmar();
                    return true;
                case Resource.Id.MenuEditaVoltar:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        //confirmar exportação
        private void ExportarDadosConfirmar()
        {
            // The export runs only from the positive button, which waits for ExportarDados to
            // finish. It shows the end message and closes the screen only when that returns true;
            // failures have already been alerted inside the export.
            try
            {
                AlertDialog.Builder alerta = new AlertDialog.Builder(this);
                alerta.SetTitle("Confirmar Exportação dos Dados");
                alerta.SetMessage("ATENÇÃO: Esta operação precisa de uma conexão estável.  Este operação ira demorar.Aconselhamos a usar uma conexão WIFI. LEMBRE-SE DE EXPORTAR AS FOTOS ANTES DE PROSSEGUIR!!. Aguarde até a mensagem '+++TERMINADO!!+++' aparecer na tela.");
                alerta.SetNegativeButton("Cancelar", (senderAlert, args) =>
                {
                    return;
                });
                alerta.SetPositiveButton("Exportar", (senderAlert, args) =>
                {
                    //verificar comando
                    bool retorno = ExportarDados().Result;
                    if(retorno == false)
                    {
                        return;
                    }
                    pub.Alerta(this, "+++TERMINADO+++");
                    Finish();
                });
                alerta.Show();
            }
            catch (Exception ex)
            {
                pub.Alerta(this, ex.Message);
            }
        }
        //proteger texto para o comando
        private static string Aspas(string texto)
        {
            // Prepares text to sit inside a single-quoted literal in the SQL strings by doubling
            // backslashes and quotes, so "d'água" becomes "d''água" and "a\b" becomes "a\\b"; null
            // gives an empty string.
            if (texto == null)
            {
                return "";
            }
            return texto.Replace("\\", "\\\\").Replace("'", "''");
        }
        //exportar dados
        private async Task<bool> ExportarDados()
        {
            // Sends the visit in a fixed order: the optional renumbering, then photos, soil
            // analysis, weeds, insects, rainfall, treatment, products, general conditions, and
            // finally the done flag. Errors after the renumbering are collected in erros rather
            // than stopping the run. Returns true only when none were collected, after flagging
            // the local visit as done and deleting it and its child rows.
            string comando = "";
            long ultima = 0;
            long tratamento = 0;
            int i = 0;
            string nomeimagem = "";
            long novovisita = 0;
            try
            {
                erros = "";
                //verificar id da visita
                //verificar se mudou o id da visita localmente
                if(modo == "X")
                {
                    //pegar ultima
                    novovisita = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita ORDER BY Id DESC Limit 0,1;");
                    if(novovisita < 1)
                    {
                        pub.Alerta(this, "Não pode pegar proximo codigo de visita...");
                        return false;
                    }
                    //trocar id visita
                    comando = "UPDATE visita SET id = " + novovisita.ToString() + " WHERE id = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID visita...");
                        return false;
                    }
                    comando = "UPDATE visita_analise_solo SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID Analise Solo...");
                        return false;
                    }
                    comando = "UPDATE visita_ervas_daninhas SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID Ervas Daninhas...");
                        return false;
                    }
                    comando = "UPDATE visita_insetos_pragas SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID Insetos/Pragas...");
                        return false;
                    }
                    comando = "UPDATE visita_pluviometria SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID Pluviometria...");
                        return false;
                    }
                    comando = "UPDATE visita_tratamento SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID Tratamento...");
                        return false;
                    }
                    comando = "UPDATE visita_tratamento_produtos SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID visita...");
                        return false;
                    }
                    comando = "UPDATE visitas_condicoes_gerais SET id = " + novovisita.ToString() + " WHERE id = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID condicoes gerais...");
                        return false;
                    }
                    comando = "UPDATE visita_fotos SET visita = " + novovisita.ToString() + " WHERE visita = " + pub.visitasel.ToString() + ";";
                    if (!bdados.ExecutarCMD(comando))
                    {
                        pub.Alerta(this, "Erro atualizando ID fotos...");
                        return false;
                    }
                    // From here the shared selected id and the in-memory visit both carry the new
                    // id.
                    pub.visitasel = novovisita;
                    estavisita.id = novovisita;
                    //gravar na central
                    comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita (Id, Lote, Data, Profissional, Feita, Realizada, Obs, ProximaVisita) VALUES ("
                        + pub.visitasel.ToString() + ", "
                        + estavisita.lote.ToString() + ", '"
                        + estavisita.data.ToString("yyyy-MM-dd HH:mm:ss") + "', "
                        + pub.configura.profissional.ToString() + ", 'N', '"
                        + estavisita.data.ToString("yyyy-MM-dd") + "', '"
                        + Aspas(estavisita.obs.Trim()) + "', " + "Null);";
                    // The visit is created on the server as not done ('N') with no next-visit
                    // date. Data is sent with date and time, Realizada with the date only, and the
                    // UPDATE near the end marks it done.
                    if (!pub.APIExecutar(comando))
                    {
                        erros = pub.erro;
                        pub.Alerta(this, pub.erro);
                        return false;
                    }
                }
                //exportar fotos
                List<visita_fotos> fotos = bdados.ListarFotos(pub.visitasel);
                if(fotos != null)
                {
                    for(i=0;i < fotos.Count;i++)
                    {
                        await EnviarFoto(fotos[i].foto, fotos[i].seq);
                    }
                }
                //exportar analise de solo
                visita_analise_solo asolo = bdados.LerAnaliseVisita(pub.visitasel);
                // Each section from here fetches its table's next server id once and increments it
                // per row. When proximaId returns -1, the section is skipped; its error is already
                // in erros.
                if(asolo != null)
                {
                    ultima = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita_analise_solo ORDER BY Id DESC LIMIT 0,1;");
                    if (ultima != -1)
                    {
                        // The soil analysis is sent with a null analysis date and empty analysis
                        // text; only the sample, its location and the collection date travel.
                        comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_analise_solo (Id, Visita, Amostra, LocalAmostra, DataColeta, DataAnalise, Analise) VALUES (" + ultima.ToString() + ", "
                            + pub.visitasel.ToString() + ", '"
                            + Aspas(asolo.amostra.Trim()) + "', '"
                            + Aspas(asolo.localamostra.Trim()) + "', '"
                            + asolo.datacoleta.ToString("yyyy-MM-dd") + "', null, '');";
                        if (!pub.APIExecutar(comando))
                        {
                            erros = pub.erro;
                        }
                    }
                }
                //exportar ervas daninhas
                List<visita_ervas_daninhas> ervas = bdados.ListarErvasDaninhas(pub.visitasel);
                if(ervas != null)
                {
                    ultima = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita_ervas_daninhas ORDER BY Id DESC LIMIT 0,1;");
                    if(ultima != -1)
                    {
                        for(i = 0; i < ervas.Count; i++)
                        {
                            // Example: with next id 10 and two weeds, the rows go out as Id 10 and
                            // 11. IncluiTratamento is written as the literal True or False.
                            comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_ervas_daninhas (Id, Visita, Praga, Gravidade, IncluiTratamento) VALUES ("
                                + ultima.ToString() + ", "
                                + pub.visitasel.ToString() + ", "
                                + ervas[i].praga.ToString() + ", "
                                + ervas[i].gravidade.ToString() + ", ";
                            if(ervas[i].incluitratamento == true)
                            {
                                comando += "True);";
                            } else
                            {
                                comando += "False);";
                            }
                            //enviar
                            if(!pub.APIExecutar(comando))
                            {
                                erros = erros + Environment.NewLine + pub.erro;
                            }
                            ultima++;
                        }
                    }
                }
                //exportar insetos pragas
                List<visita_insetos_pragas> insetos = bdados.ListarInsetosVisita(pub.visitasel);
                if (insetos != null)
                {
                    ultima = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita_insetos_pragas ORDER BY Id DESC LIMIT 0,1;");
                    if (ultima != -1)
                    {
                        for (i = 0; i < insetos.Count; i++)
                        {
                            comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_insetos_pragas (Id, Visita, Praga, Gravidade, IncluiTratamento) VALUES ("
                                + ultima.ToString() + ", "
                                + pub.visitasel.ToString() + ", "
                                + insetos[i].praga.ToString() + ", "
                                + insetos[i].gravidade.ToString() + ", ";
                            if (insetos[i].incluitratamento == true)
                            {
                                comando += "True);";
                            }
                            else
                            {
                                comando += "False);";
                            }
                            //enviar
                            if (!pub.APIExecutar(comando))
                            {
                                erros = erros + Environment.NewLine + pub.erro;
                            }
                            ultima++;
                        }
                    }
                }
                //exportar pluviometria
                List<visita_pluviometria> pluvio = bdados.ListarChuvas(pub.visitasel);
                if(pluvio != null)
                {
                    ultima = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita_pluviometria ORDER BY Id DESC LIMIT 0,1;");
                    if(ultima != -1)
                    {
                        for(i = 0; i < pluvio.Count; i++)
                        {
                            // Rainfall is formatted with one decimal in the device culture and
                            // then any comma becomes a point, so 3 gives "3,0" or "3.0" and is
                            // sent as "3.0".
                            comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_pluviometria (Id, Visita, Data, MMIncidencia) VALUE ("
                                + ultima.ToString() + ", "
                                + pub.visitasel.ToString() + ", '"
                                + pluvio[i].data.ToString("yyyy-MM-dd") + "', "
                                + pluvio[i].mmincidencia.ToString("0.0").Replace(",",".") + ");";
                            if (!pub.APIExecutar(comando))
                            {
                                erros = erros + Environment.NewLine + pub.erro;
                            }
                            ultima++;
                        }
                    }
                }
                //exportar tratamento
                visita_tratamento trat = bdados.LerTratamento(pub.visitasel);
                if(trat != null)
                {
                    ultima = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita_tratamento ORDER BY Id DESC LIMIT 0,1;");
                    if(ultima != -1)
                    {
                        // The treatment id is kept so each product row below points at it; when
                        // there is no local treatment it stays 0.
                        tratamento = ultima;
                        comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_tratamento (Id, Visita, Agua, Aplicacao, OrdemAgua, Vazao, UnidadeVazao, EPI, Repeticoes, Intervalo, Tipo) VALUES ("
                            + ultima.ToString() + ", "
                            + pub.visitasel.ToString() + ", "
                            + trat.agua.ToString("0.0").Replace(",",".") + ", '"
                            + Aspas(trat.aplicacao.Trim()) + "', "
                            + trat.ordemagua.ToString() + ", "
                            + trat.vazao.ToString("0.0").Replace(",",".") + ", '"
                            + Aspas(trat.unidadevazao.Trim()) + "', ";
                        if(trat.epi == true)
                        {
                            comando += "True, ";
                        } else
                        {
                            comando += "False, ";
                        }
                        comando += trat.repeticoes.ToString() + ", "
                            + trat.intervalo.ToString() + ", "
                            + trat.tipo.ToString() + ");";
                        if (!pub.APIExecutar(comando))
                        {
                            erros = erros + Environment.NewLine + pub.erro;
                        }
                    }
                }
                //exportar tratamento_produto
                List<visita_tratamento_produtos> tprod = bdados.ListarProdutos(pub.visitasel);
                if(tprod != null)
                {
                    ultima = proximaId("SELECT Id FROM " + pub.Banco(pub.configura.operacional) + ".visita_tratamento_produtos ORDER BY Id DESC LIMIT 0,1;");
                    if(ultima != -1)
                    {
                        for(i = 0; i < tprod.Count; i++)
                        {
                            // Each product row carries the visit, the treatment id kept above, the
                            // product, the quantity rounded to one decimal with a point, and the
                            // order.
                            comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_tratamento_produtos (Id, Visita, Tratamento, Produto, Qtde, Ordem) VALUES ("
                                + ultima.ToString() + ", "
                                + pub.visitasel.ToString() + ", "
                                + tratamento.ToString() + ", "
                                + tprod[i].produto.ToString() + ", "
                                + tprod[i].qtde.ToString("0.0").Replace(",",".") + ", "
                                + tprod[i].ordem.ToString() + ");";
                            if (!pub.APIExecutar(comando))
                            {
                                erros = erros + Environment.NewLine + pub.erro;
                            }
                            ultima++;
                        }
                    }
                }
                //exportar condicoes gerais
                visitas_condicoes_gerais cgeral = bdados.LerCondicoesGerais(pub.visitasel);
                if(cgeral != null)
                {
                    // Only file names travel here, for example "foto_000042_01.png" for visit 42
                    // slot 1; a slot whose local path is empty sends an empty name. The picture
                    // data itself went up earlier as visita_fotos rows.
                    comando = "INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visitas_condicoes_gerais (Id, DataColeta, Condicoes, Foto1, Foto2, Foto3) VALUES ("
                        + pub.visitasel.ToString() + ", '"
                        + cgeral.datacoleta.ToString("yyyy-MM-dd") + "', '"
                        + Aspas(cgeral.condicoes.Trim()) + "', '";
                    nomeimagem = "";
                    if(cgeral.foto1.Trim() != "")
                    {
                        nomeimagem = "foto_" + pub.visitasel.ToString("000000") + "_01.png";
                    }
                    comando = comando + nomeimagem.Trim() + "', '";
                    nomeimagem = "";
                    if (cgeral.foto2.Trim() != "")
                    {
                        nomeimagem = "foto_" + pub.visitasel.ToString("000000") + "_02.png";
                    }
                    comando = comando + nomeimagem.Trim() + "', '";
                    nomeimagem = "";
                    if (cgeral.foto3.Trim() != "")
                    {
                        nomeimagem = "foto_" + pub.visitasel.ToString("000000") + "_03.png";
                    }
                    comando = comando + nomeimagem.Trim() + "');";
                    if (!pub.APIExecutar(comando))
                    {
                        erros = erros + Environment.NewLine + pub.erro;
                    }
                }
                //exportar dados da visita
                comando = "UPDATE " + pub.Banco(pub.configura.operacional) + ".visita SET Feita = 'S', Realizada = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' WHERE Id = " + pub.visitasel.ToString() + ";";
                // Marks the server visit done with today's date; this command is sent even when
                // earlier sections failed.
                if(!pub.APIExecutar(comando))
                {
                    erros = erros + Environment.NewLine + pub.erro;
                }
                //o que falhou fica no aparelho para exportar de novo
                if (erros != "")
                {
                    // Any collected error ends the export here with false, and the local rows stay
                    // on the device so the export can run again.
                    pub.Alerta(this, erros);
                    return false;
                }
                // Once the server accepted everything, the local visit is flagged done and then
                // its rows are deleted from each local table.
                comando = "UPDATE visita SET Feita = 'S', realizada = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' WHERE Id = " + pub.visitasel.ToString() + ";";
                if (!bdados.ExecutarCMD(comando))
                {
                    erros = erros + Environment.NewLine + bdados.resultado;
                }
                //apagar dados locais se tudo foi exportado
                comando = "DELETE FROM visita WHERE Id = " + pub.visitasel.ToString() + ";";
                // The delete commands run one after another, and the method returns true whatever
                // their outcome.
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_colheira WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_ervas_daninhas WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_fotos WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_insetos_pragas WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_pluviometria WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_tratamento WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visita_tratamento_produtos WHERE Visita = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                comando = "DELETE FROM visitas_condicoes_gerais WHERE Id = " + pub.visitasel.ToString() + ";";
                bdados.ExecutarCMD(comando);
                return true;
            }
            catch (Exception ex)
            {
                pub.Alerta(this, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Runs the given query on the server through pub.APILer; the query should return the
        /// highest Id. Returns that value plus one, 1 when the reply is "[]" or an empty list, and
        /// -1 after a failed read or an exception, which it also alerts and appends to erros.
        /// </summary>
        private long proximaId(string comando)
        {
            long max = 0;
            try
            {
                //encaminhar
                if(pub.APILer(comando) == false)
                {
                    pub.Alerta(this, pub.erro);
                    erros = erros + Environment.NewLine + pub.erro;
                    return -1;
                }
                // Example: a reply with one row whose id is 7 yields 8; the reply "[]" keeps 1.
                max = 1;
                if(pub.txtretorno != "[]")
                {
                    //pegar
                    var ret = JsonConvert.DeserializeObject<List<retid>>(pub.txtretorno);
                    if(ret != null)
                    {
                        if(ret.Count > 0)
                        {
                            max = ret[0].id;
                            max++;
                        }
                    }
                    ret = null;
                    System.GC.Collect();
                }
                return max;
            }
            catch(Exception ex)
            {
                pub.Alerta(this, ex.Message);
                erros = erros + Environment.NewLine + ex.Message;
                return -1;
            }
        }
        private void Aviso(string msg)
        {
            Toast.MakeText(this, msg, ToastLength.Long);
            Toast.MakeText(this, msg, ToastLength.Long);
            Toast.MakeText(this, msg, ToastLength.Long);
        }
        //tirar foto no dispositivo
        private void TiraFoto()
        {
            // Starts the camera with an output file exposed through the app's FileProvider, whose
            // authority is the package name plus ".fileprovider". The picture comes back to
            // OnActivityResult with code 99 and is read from nomeCache.
            try
            {
                nomeCache = System.IO.Path.Combine(this.CacheDir.AbsolutePath, System.IO.Path.GetTempFileName());
                Java.IO.File file = new Java.IO.File(nomeCache);
                Android.Net.Uri photoURI = FileProvider.GetUriForFile(this, this.PackageName + ".fileprovider", file);
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                intent.PutExtra(MediaStore.ExtraOutput, photoURI);
                StartActivityForResult(intent, 99);
            }
            catch (Exception e)
            {
                msg = e.Message;
                pub.Alerta(this, msg);
            }
        }
        /// <summary>
        /// Draws a stored photo into slot qual, where values other than 1 to 3 draw nothing. It
        /// first queries the server, and only a failure there has an effect: an alert. It then
        /// reads the local row for the visit and sequence, decodes its base64 JPEG, scales it to
        /// 120 by 120 and turns it 90 degrees.
        /// </summary>
        private async Task MostrarFotos(int qual, string nome)
        {
            try
            {
                if(pub.APILer("SELECT * FROM visita_fotos WHERE Visita = " + pub.visitasel.ToString() + " AND Seq = " + qual.ToString() + ";") == false)
                {
                    pub.Alerta(this, pub.erro);
                }
                
                visita_fotos foto = bdados.LerFoto(pub.visitasel, qual);
                if(foto != null)
                {
                    // The stored foto field holds the JPEG bytes as base64, as written by
                    // GravarFoto.
                    byte[] fotorecebida = Convert.FromBase64String(foto.foto);
                    Bitmap fotog = BitmapFactory.DecodeByteArray(fotorecebida, 0, fotorecebida.Length);
                    int wi = 120;
                    int he = 120;
                    Bitmap fotox = pub.Reescalar(fotog, wi, he);
                    fotox = pub.Rotacionar(fotox, 90);
                    if (fotog != null)
                    {
                        switch (qual)
                        {
                            case 1:
                                ifoto1.SetImageBitmap(fotox);
                                break;
                            case 2:
                                ifoto2.SetImageBitmap(fotox);
                                break;
                            case 3:
                                ifoto3.SetImageBitmap(fotox);
                                break;
                        }
                    }
                    //apagar estoque
                    fotox = null;
                    System.GC.Collect();
                }
            }
            catch (Exception ex)
            {
                pub.Alerta(this, ex.Message);
            }
        }
        //enviar foto
        private void EnviarFoto()
        {
            // Uploads the picture file named in pub.qualfoto as slot pub.idfoto. It re-encodes the
            // file as JPEG at quality 100 and base64, deletes the server row for that visit and
            // slot, then inserts the new one with Id 0, stopping at the first failed command.
            try
            {

                Bitmap fotog = BitmapFactory.DecodeFile(pub.qualfoto);
                MemoryStream stream = new MemoryStream();
                fotog.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                byte[] fotorecebida = stream.ToArray();
                stream.Dispose();
                string fotonova = Convert.ToBase64String(fotorecebida);
                //apagar foto existente
                if(pub.APIExecutar("DELETE FROM " + pub.Banco(pub.configura.operacional) + ".visita_fotos WHERE Visita = " + pub.visitasel.ToString() + " AND Seq = " + pub.idfoto.ToString() + ";") == false)
                {
                    pub.Alerta(this, pub.erro);
                    return;
                }
                //mandar foto
                if(pub.APIExecutar("INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_fotos (Id, Visita, Foto, Seq) VALUES (0, "
                    + pub.visitasel.ToString() + ", '"
                    + fotonova + "', "
                    + pub.idfoto.ToString() + ");") == false)
                {
                    pub.Alerta(this, pub.erro);
                    return;
                }
                fotonova = "";
                System.GC.Collect();
            }
            catch(Exception ex)
            {
                pub.Alerta(this, ex.Message);
            }
        }
        /// <summary>
        /// Same replace-by-sequence upload for a photo already held as base64 in the local table.
        /// Failures are added to erros, so ExportarDados reports them while the export continues.
        /// </summary>
        private async Task EnviarFoto(string b64, int qual)
        {
            try
            {

                //apagar foto existente
                if (pub.APIExecutar("DELETE FROM " + pub.Banco(pub.configura.operacional) + ".visita_fotos WHERE Visita = " + pub.visitasel.ToString() + " AND Seq = " + qual.ToString() + ";") == false)
                {
                    pub.Alerta(this, pub.erro);
                    erros = erros + Environment.NewLine + pub.erro;
                    return;
                }
                //mandar foto
                if (pub.APIExecutar("INSERT INTO " + pub.Banco(pub.configura.operacional) + ".visita_fotos (Id, Visita, Foto, Seq) VALUES (0, "
                    + pub.visitasel.ToString() + ", '"
                    + b64 + "', "
                    + qual.ToString() + ");") == false)
                {
                    pub.Alerta(this, pub.erro);
                    erros = erros + Environment.NewLine + pub.erro;
                    return;
                }
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                pub.Alerta(this, ex.Message);
                erros = erros + Environment.NewLine + ex.Message;
            }
        }
        //gravar foto
        private async Task GravarFoto(Bitmap bm, int qual)
        {
            // Stores the full bitmap locally as base64 JPEG at quality 100 in a new visita_fotos
            // row. The row's id is the value from bdados.PrxFoto() plus one, and it is tied to the
            // current visit and slot. A failed insert only shows bdados.resultado.
            try
            {

                MemoryStream stream = new MemoryStream();
                bm.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                byte[] img = stream.ToArray();
                stream.Dispose();
                visita_fotos novafoto = new visita_fotos();
                novafoto.id = bdados.PrxFoto() + 1;
                novafoto.visita = pub.visitasel;
                novafoto.seq = qual;
                novafoto.foto = Convert.ToBase64String(img);
                if (bdados.IncluirFoto(novafoto) == false)
                {
                    pub.Alerta(this, bdados.resultado);
                }
                img = null;
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                pub.Alerta(this, ex.Message);
            }
        }
    }
}
