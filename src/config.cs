/*
 * Configuration screen for the server address, user, password and the operational and
 * administrative schema names. Saving builds a new cfg from the fields and looks the login up in
 * the server's usuarios table through pub.AcessarApi. Only on a match does it store the
 * configuration with bdados and close, which returns MainActivity to OnActivityResult with request
 * code 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.OS;

using Android.Widget;
using Android.Views;

using Newtonsoft.Json;

namespace QuavoNia
{
    [Activity(Label = "Configurar Acesso",ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class config:Activity
    {
        private EditText eservidor;
        private EditText eusuario;
        private EditText esenha;
        private EditText eoper;
        private EditText eadm;
        private TextView terro;
        private Button bgravar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_config);

            eservidor=FindViewById<EditText>(Resource.Id.cadservidor);
            eoper=FindViewById<EditText>(Resource.Id.cadoper);
            eadm=FindViewById<EditText>(Resource.Id.cadadm);
            eusuario=FindViewById<EditText>(Resource.Id.cadusuario);
            esenha=FindViewById<EditText>(Resource.Id.cadsenha);
            terro=FindViewById<TextView>(Resource.Id.cad_erro);
            bgravar=FindViewById<Button>(Resource.Id.cadgravar);

            bgravar.Click+=delegate
            {
                ProcessarPedidoUso();
            };

            // Pre-fills the fields from the stored configuration. Null schema names get defaults
            // first so that Trim below does not fail on them.
            pub.configura=bdados.LeCfg();
            if( pub.configura != null )
            {
                if( pub.configura.operacional == null )
                {
                    pub.configura.operacional="agrovisita";
                }
                if( pub.configura.administrativo == null )
                {
                    pub.configura.administrativo="jtestes";
                }
                eservidor.Text=pub.configura.servidor.Trim();
                eoper.Text=pub.configura.operacional.Trim();
                eadm.Text=pub.configura.administrativo.Trim();
                eusuario.Text=pub.configura.usuario.Trim();
                esenha.Text=pub.configura.senha.Trim();
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value sits inside a quoted SQL string
        /// literal; for example, it's becomes it''s and a\b becomes a\\b.
        /// </summary>
        private static string EscaparTexto(string texto)
        {
            return texto.Replace("\\","\\\\").Replace("'","''");
        }

        private void ProcessarPedidoUso()
        {
            bool result=false;
            string envio=string.Empty;
            try
            {
                // pub.configura is replaced before validation, with the professional reset to 0
                // and the password upper-cased. It stays replaced even when the login is rejected.
                pub.configura=new cfg
                {
                    servidor=eservidor.Text.Trim(),
                    usuario=eusuario.Text.Trim(),
                    senha=esenha.Text.ToUpper().Trim(),
                    operacional=eoper.Text.ToLower().Trim(),
                    administrativo=eadm.Text.ToLower().Trim(),
                    profissional=0,
                    profnome="",
                };
                // The password check runs on the server: Senha must equal the MD5 of the typed
                // password.
                string comando="SELECT Usuario as id, Nome as nome, Senha as senha, '' as admin, 'eteste' as appliberada FROM "
                    +pub.Banco(pub.configura.administrativo)
                    +".usuarios WHERE (Login = '"
                    +EscaparTexto(pub.configura.usuario.Trim())
                    +"') AND (Senha = MD5('"
                    +EscaparTexto(pub.configura.senha.Trim())
                    +"'));";
                // Request envelope: funcao LER with the SQL command passed through pub.TextoTo64.
                envio="{ \"funcao\" : \"LER\", \"comando\" : \""+pub.TextoTo64(comando)+"\" }";
                // Task.Run plus Wait blocks this click handler until the API call finishes, so
                // result is set before it is read.
                Task.Run(async () =>
                {
                    result=await pub.AcessarApi(envio);
                }).Wait();
                // When the call fails nothing is written to terro here; an empty result list means
                // there is no matching login.
                if( result )
                {//apresentação dos campos do usuário
                    var usu=JsonConvert.DeserializeObject<List<login>>(pub.txtretorno);
                    if( usu.Count < 1 )
                    {
                        terro.Text="Usuario nao localizado...";
                        return;
                    }

                    pub.configura.chaveapp="eteste";
                    pub.configura.liberada=true;
                    bdados.GravarCfg(pub.configura);
                    this.Finish();
                }
            }catch(Exception err)
            {
                terro.Text=err.Message;
            }
        }
    }
}
