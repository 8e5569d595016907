/*
 * Main screen of the app. On start it asks for camera, media and storage permissions, creates the
 * local database, loads the stored configuration and lists open visits. If there is no
 * configuration, or no professional has been chosen, it first opens the config or selprofissional
 * screen, and OnActivityResult refreshes the header labels when that screen returns. State reaches
 * the other screens through the static pub.configura and pub.visitasel fields, not through Intent
 * extras. Request codes 1, 2, 3 and 21 tell OnActivityResult which screen came back. The options
 * menu starts two imports that read server tables 100 rows at a time through pub.APILer and store
 * each row with bdados.
 */
using Android.App;
using Android.Widget;
using Android.OS;

using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Content;
using Xamarin.Essentials;
using Android.Views;
using Android.Content.PM;

namespace QuavoNia
{
    /// <summary>
    /// Launcher entry point, held in portrait orientation.
    /// </summary>
    [Activity(Label = "Agro Visitas",MainLauncher =true,ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity:Activity
    {
        /// <summary>
        /// Header label showing the server name; OnCreate also appends the app version to it.
        /// </summary>
        private TextView tservidor;
        /// <summary>
        /// Header label with the professional code and name; a long press on it reopens
        /// professional selection under request code 2.
        /// </summary>
        private TextView tprof;
        /// <summary>
        /// Status line that receives every caught exception message and the import completion text.
        /// </summary>
        private TextView terro;
        private ListView lvisitas;
        /// <summary>
        /// Open visits last loaded by MontarAgenda; the same list backs the adapter, so a list
        /// position indexes it directly.
        /// </summary>
        private List<visita> agenda;
        /// <summary>
        /// Keeps only the status of the last permission request in OnCreate, since each call
        /// overwrites the one before.
        /// </summary>
        private PermissionStatus sta;
        /// <summary>
        /// Intent of the screen most recently started for a result; OnActivityResult disposes it
        /// and clears the field.
        /// </summary>
        private Intent atividade;
        /// <summary>
        /// Message of the last exception caught inside a permission helper.
        /// </summary>
        private string msg="";

        /// <summary>
        /// Declared async void so the permission prompts can be awaited; the caller does not wait
        /// for it, so the rest of this method runs as each prompt is answered.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_main);

            try
            {
                // Xamarin.Essentials must be initialised with this activity before the Permissions
                // calls below.
                Xamarin.Essentials.Platform.Init(this,savedInstanceState);

                // Permissions are requested one after another: camera, media, storage write, then
                // storage read. A denial or an error never stops startup, because each helper
                // returns a status and that status is not checked.
                sta=await LiberarCamera();
                sta=await LiberarAcessoMedia();
                sta=await LiberarAcessoGravar();
                sta=await LiberarAcessoLer();

                tservidor=FindViewById<TextView>(Resource.Id.prof_tcodigo);
                tprof=FindViewById<TextView>(Resource.Id.prof_tnome);
                // A long press lets the user pick another professional; code 2 in OnActivityResult
                // refreshes this label afterwards.
                tprof.LongClick+=delegate
                {//solicita profissional
                    atividade=new Intent(this,typeof(selprofissional));
                    StartActivityForResult(atividade,2);
                };
                terro=FindViewById<TextView>(Resource.Id.main_erro);
                lvisitas=FindViewById<ListView>(Resource.Id.main_lvisitas);
                // A long press on a visit stores its id in pub.visitasel and opens the visit
                // screen; request code 3 rebuilds the list when that screen returns.
                lvisitas.ItemLongClick+=delegate (object sender,AdapterView.ItemLongClickEventArgs e)
                {//posição selecionada
                    pub.visitasel=agenda[e.Position].id;
                    //iniciar a atualização
                    atividade=new Intent(this,typeof(avisita));
                    StartActivityForResult(atividade,3);
                };

                //criando o banco de dados...
                bdados.CriarDB();
                // No stored configuration, so the config screen opens and this method stops here;
                // OnActivityResult fills the labels later.
                pub.configura=bdados.LeCfg();
                if( pub.configura == null )
                {
                    atividade=new Intent(this,typeof(config));
                    StartActivityForResult(atividade,1);
                    return;
                }
                // A configuration exists but the professional code is 0, so a professional must be
                // selected before the list is shown.
                if( pub.configura.profissional == 0 )
                {
                    atividade=new Intent(this,typeof(selprofissional));
                    StartActivityForResult(atividade,2);
                    return;
                }
                // Blank schema names get defaults in memory only; this method does not write them
                // back to storage.
                if( pub.configura.operacional.Trim() == "" )
                {
                    pub.configura.operacional="agrovisitas";
                }
                if( pub.configura.administrativo.Trim() == "" )
                {
                    pub.configura.administrativo="jtestes";
                }

                // Example: servidor "srv " and versao 3 give "srv - v3".
                tservidor.Text=pub.configura.servidor.Trim()+" - v"+pub.versao;
                // Format "0" prints the professional code as a whole number with no group
                // separators, so 12 and "Tec " give "12-Tec".
                tprof.Text=pub.configura.profissional.ToString("0")+"-"+pub.configura.profnome.Trim();

                //carregar locais de trabalho
                MontarAgenda();
            }catch(Exception err)
            {
                // Any exception during startup is shown as text on the status line.
                terro.Text=err.Message;
            }
        }

        /// <summary>
        /// Every screen in this class is started with StartActivityForResult. The result code is
        /// never checked, so each branch reads whatever the returning screen left in pub.configura
        /// or in the local database.
        /// </summary>
        protected override void OnActivityResult(int requestCode,Result resultCode,Intent data)
        {
            try
            {
                // Releases the Intent of the screen that just returned. atividade is set before
                // every StartActivityForResult call in this class.
                atividade.Dispose();
                atividade=null;
                System.GC.Collect();
                // Code 1, back from config: if there is still no professional, go straight into
                // professional selection; otherwise refresh the header and clear the status line.
                if( requestCode == 1 )
                {//retorno da configuração
                    if( pub.configura.profissional == 0 )
                    {
                        //solicita profissional
                        atividade=new Intent(this,typeof(selprofissional));
                        StartActivityForResult(atividade,2);
                        return;
                    }
                    tservidor.Text=pub.configura.servidor.Trim();
                    tprof.Text=pub.configura.profissional.ToString("0")+"-"+pub.configura.profnome.Trim();
                    terro.Text="";
                    return;
                }
                // Code 2, back from professional selection: only the header labels are refreshed,
                // not the visit list.
                if( requestCode == 2 )
                {//retorno da configuração do profissional
                    tservidor.Text=pub.configura.servidor.Trim();
                    tprof.Text=pub.configura.profissional.ToString("0")+"-"+pub.configura.profnome.Trim();
                    return;
                }
                // Codes 3 (visit screen) and 21 (scheduling) can change which visits are open, so
                // the list is rebuilt from the database.
                if( requestCode == 3 )
                {//retorno da execução da visita
                    MontarAgenda();
                    return;
                }
                if( requestCode == 21 )
                {//retorno da execução do agendamento
                    MontarAgenda();
                }
            }catch(Exception err)
            {
                terro.Text=err.Message;
            }
        }

        //itens do menu principal
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Inflates menu_main; OnOptionsItemSelected handles its item ids.
            MenuInflater.Inflate(Resource.Menu.menu_main,menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each handled item returns true to mark the selection as consumed; other ids fall
            // through to the base implementation.
            switch(item.ItemId)
            {
                case Resource.Id.menu_importar:
                    {
                        ImportarDadosConfirmar();
                        return true;
                    }
                case Resource.Id.menu_auxiliares:
                    {
                        ImportarAuxiliaresConfirmar();
                        return true;
                    }
                // The scheduling screen uses request code 21, so the visit list is rebuilt when it
                // returns.
                case Resource.Id.menu_agendamento:
                    {
                        atividade=new Intent(this,typeof(agendar));
                        StartActivityForResult(atividade,21);
                        return true;
                    }
                // Pre-registration opens the same professional selection screen as the long press,
                // under request code 2.
                case Resource.Id.menu_precadastrar:
                    {
                        atividade=new Intent(this,typeof(selprofissional));
                        StartActivityForResult(atividade,2);
                        return true;
                    }
                case Resource.Id.menu_config:
                    {
                        atividade=new Intent(this,typeof(config));
                        StartActivityForResult(atividade,1);
                        return true;
                    }
                // FinishAffinity closes this activity and the activities below it in the task that
                // share its affinity.
                case Resource.Id.menu_sair:
                    FinishAffinity();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        //confirmação para importação dos dados
        private void ImportarDadosConfirmar()
        {
            try
            {
                terro.Text="";

                // The import starts only from the positive button; the negative button does
                // nothing more.
                var alerta=new Android.App.AlertDialog.Builder(this);
                alerta.SetTitle("Confirmar Importação dos Dados");
                alerta.SetMessage("ATENÇÃO: Esta operação apagará todos os dados atuais. Tenha certeza de haver transferido todos os dados antes de prosseguir! Este operação ira demorar.Aconselhamos a usar uma conexão WIFI. Aguarde até a mensagem '+++TERMINADO!!+++' aparecer na tela.");

                alerta.SetNegativeButton("Cancelar",delegate (object senderAlert,DialogClickEventArgs args)
                {
                    return;
                });

                // ImportarDados runs each server call through Task.Run, so the pages are fetched
                // off the calling thread while this handler awaits.
                alerta.SetPositiveButton("Importar",async delegate (object senderAlert,DialogClickEventArgs args)
                {//start na task de receber
                    bool retorno=await ImportarDados();

                    // On failure ImportarDados has already put the error on the status line, so
                    // nothing more is shown.
                    if( retorno == false )
                    {
                        return;
                    }

                    //carregar locais de trabalho
                    MontarAgenda();
                    // Replaces the completion text that ImportarDados wrote with this marker.
                    terro.Text="+++TERMINADO+++";
                });

                alerta.Show();
            }catch(Exception err)
            {
                terro.Text=err.Message;
            }
        }

        private void ImportarAuxiliaresConfirmar()
        {
            try
            {
                terro.Text="";

                var alerta=new Android.App.AlertDialog.Builder(this);
                alerta.SetTitle("Confirmar Importação dos Dados");
                alerta.SetMessage("ATENÇÃO: Esta operação apagará todos os dados atuais. Tenha certeza de haver transferido todos os dados antes de prosseguir! Este operação ira demorar.Aconselhamos a usar uma conexão WIFI. Aguarde até a mensagem '+++TERMINADO!!+++' aparecer na tela.");

                alerta.SetNegativeButton("Cancelar",delegate (object senderAlert,DialogClickEventArgs args)
                {
                    return;
                });

                alerta.SetPositiveButton("Importar",async delegate (object senderAlert,DialogClickEventArgs args)
                {//start na task de receber
                    // Unlike the main import, success here does not rebuild the visit list.
                    bool retorno=await ImportarAuxiliares();

                    if( retorno == false )
                    {
                        return;
                    }

                    terro.Text="+++TERMINADO+++";
                });

                alerta.Show();
            }catch(Exception err)
            {
                terro.Text=err.Message;
            }
        }

        /// <summary>
        /// Pulls clients, lots and properties from the administrative schema, in that order, 100
        /// rows at a time using LIMIT offset,count. A page with fewer than 100 rows, or with none,
        /// ends that table. The first failed request or failed local write returns false with its
        /// message on the status line, and later tables are not read. Example: 250 clients load at
        /// offsets 0, 100 and 200, and the 50-row page ends the loop; with exactly 200 clients the
        /// third request returns 0 rows and breaks.
        /// </summary>
        private async Task<bool> ImportarDados()
        {
            // ci is the row offset used in LIMIT and is reset to 0 before each table; i indexes
            // rows within one page.
            int ci=0;
            int i=0;
            try
            {
                //clientes
                do
                {
                    // The query string is built inside the Task.Run lambda from the captured ci.
                    // The await finishes before ci changes, so each request uses the intended
                    // offset.
                    if( !await Task.Run(() => pub.APILer("SELECT cliente as id, Nome as nome, Fantasia as fantasia, CPFCNPJ as cpfcnpj, Telefone1 as telefone1, Telefone2 as telefone2, EMail as email, CEP as cep, Endereco as endereco, Numero as numero, Complemento as complemento, Bairro as bairro, Cidade as cidade, UF as UF FROM "+pub.Banco(pub.configura.administrativo)+".clientes ORDER BY Nome LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    // After a successful call the page's JSON is read from the shared
                    // pub.txtretorno and mapped onto cliente through the column aliases in the
                    // query.
                    var retorno=JsonConvert.DeserializeObject<List<cliente>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        // Rows are stored one at a time; a failed write stops the whole import
                        // with bdados.resultado as the message.
                        if( !bdados.GravarCliente(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    // A short page means the server has no more rows, so no extra empty request is
                    // made.
                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                // Forces a collection between tables so the pages just stored can be reclaimed
                // before the next table is fetched.
                GC.Collect();

                //lotes
                ci=0;
                do
                {
                    // Lots come from cli_culturas. Columns the server does not provide are filled
                    // with constants (0 and the server's current date), so every lotes field gets
                    // a value in the JSON.
                    if( !await Task.Run(() => pub.APILer("SELECT Id as id, Propriedade as propriedade, AreaPlantada as areaplantada, CodCultura as cultura, 0 as variante, CurDate() as datasemeia, CurDate() as datacolheita, 0 as prodesperada, 0 as prodcolhida, 0 as longitude, 0 AS latitude FROM "+pub.Banco(pub.configura.administrativo)+".cli_culturas ORDER BY Id LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<lotes>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarLote(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                //propriedades
                ci=0;
                do
                {
                    // Only address rows with Tipo 'C' are read. Codigo becomes the owning client,
                    // and empty-string or zero constants fill cnpjcpf, telefone, areatotal and
                    // contato.
                    if( !await Task.Run(() => pub.APILer("SELECT Id as id, Codigo as cliente, IE as cadpro, '' as cnpjcpf, CEP as cep, Logradouro as endereco, Numero as numero, Complemento as complemento, Bairro as bairro, UF as uf, '' as telefone, 0 as areatotal, '' as contato, Fantasia as nome FROM "+pub.Banco(pub.configura.administrativo)+".enderecos WHERE (Tipo = 'C') ORDER BY id LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<propriedades>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarPropriedade(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                terro.Text="++++TERMINADO++++";

                return true;
            }catch(Exception err)
            {
                terro.Text=err.Message;
                    return false;
            }
        }

        /// <summary>
        /// Loads lookup tables in five passes: cultures, pesticides, insect pests, plant pests and
        /// variants. It uses the same 100-row paging and stop-on-first-failure rules as
        /// ImportarDados. Cultures and variants are read from the operational schema but joined to
        /// the administrative cli_culturas, so only those linked to at least one client lot are
        /// fetched.
        /// </summary>
        private async Task<bool> ImportarAuxiliares()
        {
            int ci=0;
            int i=0;
            try
            {
                //Culturas
                ci=0;
                do
                {
                    // The inner join yields one row per matching lot, so a culture used by several
                    // lots is returned, and passed to GravarCultura, more than once.
                    if( !await Task.Run(() => pub.APILer("SELECT c.* FROM "+pub.Banco(pub.configura.operacional)+".culturas c INNER JOIN "+pub.Banco(pub.configura.administrativo)+".cli_culturas l ON c.Id = l.CodCultura ORDER BY c.nomecomum LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<culturas>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarCultura(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                //Defensivos
                ci=0;
                do
                {
                    // Pesticides, insect pests and plant pests are copied in full with SELECT *,
                    // so JsonConvert maps the server column names directly onto the defensivos,
                    // pragas_insetos and pragas_plantas properties.
                    if( !await Task.Run(() => pub.APILer("SELECT * FROM "+pub.Banco(pub.configura.operacional)+".defensivos ORDER BY marca LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<defensivos>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarDefensivo(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                //Pragas insetos
                ci=0;
                do
                {
                    if( !await Task.Run(() => pub.APILer("SELECT * FROM "+pub.Banco(pub.configura.operacional)+".pragas_insetos ORDER BY id LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<pragas_insetos>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarInsetos(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                //Pragas plantas
                ci=0;
                do
                {
                    if( !await Task.Run(() => pub.APILer("SELECT * FROM "+pub.Banco(pub.configura.operacional)+".pragas_plantas ORDER BY id LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<pragas_plantas>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarPlantas(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                // Variants are joined to client lots through v.Cultura, like the cultures above,
                // so a variant can likewise repeat once per matching lot.
                ci=0;
                do
                {
                    if( !await Task.Run(() => pub.APILer("SELECT v.* FROM "+pub.Banco(pub.configura.operacional)+".variantes v INNER JOIN "+pub.Banco(pub.configura.administrativo)+".cli_culturas l ON v.Cultura = l.CodCultura ORDER BY v.id LIMIT "+ci.ToString()+",100;")) )
                    {
                        terro.Text=pub.erro;
                        return false;
                    }
                    var retorno=JsonConvert.DeserializeObject<List<variantes>>(pub.txtretorno);
                    if( retorno.Count < 1 )
                    {
                        break;
                    }

                    i=0;
                    while(i < retorno.Count)
                    {
                        if( !bdados.GravarVariantes(retorno[i]) )
                        {
                            terro.Text=bdados.resultado;
                            return false;
                        }
                        i++;
                    }

                    if( retorno.Count < 100 )
                    {
                        break;
                    }

                    //atualiza o valor do indice
                    ci+=100;
                }while(true);

                GC.Collect();

                // All five passes finished; only now does the confirm dialog show the completion
                // marker.
                return true;
            }catch(Exception err)
            {
                terro.Text=err.Message;
                return false;
            }
        }

        /// <summary>
        /// Reloads open visits from the local database and binds a new adapter to them. If the read
        /// throws, the previous list and adapter stay in place and the error is shown.
        /// </summary>
        private void MontarAgenda()
        {
            try
            {
                //ler agenda do banco de dados
                terro.Text="";
                agenda=bdados.ListarVisitasEmAberto();
                lvisitas.Adapter=new visitaadapter(this,agenda);
            }catch(Exception err)
            {
                terro.Text=err.Message;
            }
        }

        //solicitar o acesso a câmera
        private async Task<PermissionStatus> LiberarCamera()
        {
            // Checks the current status first, so the system prompt appears only when camera
            // access is not already granted. Any exception is kept in msg and reported as Unknown,
            // so OnCreate carries on.
            try
            {
                var status=PermissionStatus.Unknown;

                //verifica se já tenho a liberação concedida pelo usuário
                status=await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();

                // Granted returns at once; any other status, Denied included, leads to a new
                // request.
                if( status == PermissionStatus.Granted )
                {//já liberada, não precisa solicitar
                    return status;
                }

                //solicita a liberação não localizada anteriormente
                status=await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                return status;
            }catch(Exception err)
            {
                msg=err.Message;
                return PermissionStatus.Unknown;
            }
        }

        //solicitar o acesso aos arquivos de mídia
        private async Task<PermissionStatus> LiberarAcessoMedia()
        {
            // Same check-then-request steps as LiberarCamera, for media access.
            try
            {
                var status=PermissionStatus.Unknown;

                //verifica se já tenho a liberação concedida pelo usuário
                status=await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Media>();

                if( status == PermissionStatus.Granted )
                {//já liberada, não precisa solicitar
                    return status;
                }

                //solicita a liberação não localizada anteriormente
                status=await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Media>();
                return status;
            }catch(Exception err)
            {
                msg=err.Message;
                return PermissionStatus.Unknown;
            }
        }

        /// <summary>
        /// Storage write permission, requested only when it is not already granted.
        /// </summary>
        private async Task<PermissionStatus> LiberarAcessoGravar()
        {
            try
            {
                var status=PermissionStatus.Unknown;

                //verifica se já tenho a liberação concedida pelo usuário
                status=await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();

                if( status == PermissionStatus.Granted )
                {//já liberada, não precisa solicitar
                    return status;
                }

                //solicita a liberação não localizada anteriormente
                status=await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();
                return status;
            }catch(Exception err)
            {
                msg=err.Message;
                return PermissionStatus.Unknown;
            }
        }

        /// <summary>
        /// Storage read permission is the last of the four requested in OnCreate, so its status is
        /// the one left in sta.
        /// </summary>
        private async Task<PermissionStatus> LiberarAcessoLer()
        {
            try
            {
                var status=PermissionStatus.Unknown;

                //verifica se já tenho a liberação concedida pelo usuário
                status=await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageRead>();

                if( status == PermissionStatus.Granted )
                {//já liberada, não precisa solicitar
                    return status;
                }

                //solicita a liberação não localizada anteriormente
                status=await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageRead>();
                return status;
            }catch(Exception err)
            {
                msg=err.Message;
                return PermissionStatus.Unknown;
            }
        }
    }
}
