/*
 * Schedules a visit by choosing a client, a property and a lot in turn, then saving a visita
 * record. Each picker is started with StartActivityForResult and reads its filter from pub.filtro:
 * the typed client name for clients, the chosen client id for properties and the chosen property
 * id for lots. OnActivityResult takes the picked id and name from pub.idsel and pub.txtsel. After
 * a client or a property, it opens the next picker itself, so one tap on the client button can
 * walk through all three. Gravar builds the visit from the chosen lot, the date and the notes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace QuavoNia
{
    [Activity(Label = "Agendar Visita", ScreenOrientation = ScreenOrientation.Portrait)]
    public class agendar: Activity
    {
        TextView tvoltar; EditText ecliente; EditText eproprie; EditText elote; EditText edata; EditText eobs; Button bcliente; Button bproprie;
        Button blote; Button bgravar;
        /// <summary>
        /// Ids chosen in the pickers. They stay 0 until something is picked, and 0 is the filter
        /// the property and lot pickers receive if they are opened before an earlier choice.
        /// </summary>
        long cliente; long proprie; long lote;
        Intent atividade;
       
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.agendar);

            tvoltar = FindViewById<TextView>(Resource.Id.voltar);
            tvoltar.Click += delegate {
                Finish();
            };
            ecliente = FindViewById<EditText>(Resource.Id.edit1);
            eproprie = FindViewById<EditText>(Resource.Id.edit2);
            elote = FindViewById<EditText>(Resource.Id.edit3);
            edata = FindViewById<EditText>(Resource.Id.edit4);
            eobs = FindViewById<EditText>(Resource.Id.edit5);
            bcliente = FindViewById<Button>(Resource.Id.button1);
            bcliente.Click += delegate {
                pub.filtro = ecliente.Text.Trim();
                atividade = new Intent(this, typeof(selcliente));
                StartActivityForResult(atividade, 1);
            };
            bproprie = FindViewById<Button>(Resource.Id.button2);
            bproprie.Click += delegate {
                pub.filtro = this.cliente.ToString();
                atividade = new Intent(this, typeof(selpropriedade));
                StartActivityForResult(atividade, 2);
            };
            blote = FindViewById<Button>(Resource.Id.button3);
            blote.Click += delegate {
                pub.filtro = this.proprie.ToString();
                atividade = new Intent(this, typeof(sellote));
                StartActivityForResult(atividade, 3);
            };
            bgravar = FindViewById<Button>(Resource.Id.button4);
            bgravar.Click += delegate {
                Gravar();    
            };
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 1) {
                // The finished picker's intent is released before a new one may be assigned to the
                // same field.
                atividade.Dispose(); atividade = null; GC.Collect();
                // A zero pub.idsel ends the chain here and leaves the earlier choices and the
                // later pickers untouched.
                if (pub.idsel == 0)
                {
                    return;
                }
                this.cliente = pub.idsel;
                ecliente.Text = pub.txtsel.Trim();
                pub.filtro = this.cliente.ToString();
                atividade = new Intent(this, typeof(selpropriedade));
                StartActivityForResult(atividade, 2);
            }
            if (requestCode == 2)
            {
                atividade.Dispose(); atividade = null; GC.Collect();
                if (pub.idsel == 0)
                {
                    return;
                }
                this.proprie = pub.idsel;
                eproprie.Text = pub.txtsel.Trim();
                pub.filtro = this.proprie.ToString();
                atividade = new Intent(this, typeof(sellote));
                StartActivityForResult(atividade, 3);
            }

            if (requestCode == 3)
            {
                atividade.Dispose(); atividade = null; GC.Collect();
                if (pub.idsel == 0)
                {
                    return;
                }
                this.lote = pub.idsel;
                elote.Text = pub.txtsel.Trim();
            }
        }

        /// <summary>
        /// Takes the id from bdados.PrxVisita as is, stamps the professional from pub.configura and
        /// saves. Line breaks in the notes are turned into spaces so they are stored on one line. A
        /// false return from GravarVisita shows bdados.resultado and keeps the screen open, and a
        /// bad date shows the parse error.
        /// </summary>
        private void Gravar() {

            long id = 0;

            try
            {

                id = bdados.PrxVisita();

                visita visita = new visita();

                visita.id = id;
                visita.profissional = pub.configura.profissional;
                visita.lote = lote;
                visita.data = DateTime.Parse(edata.Text);
                visita.obs = eobs.Text.Replace(System.Environment.NewLine," ").Trim();
                visita.feita = "X";
                visita.realizada = "";

                if (!bdados.GravarVisita(visita))
                {
                    pub.Alerta(this, bdados.resultado);
                    return;
                }

                GC.Collect();
                Finish();

            } catch (Exception e)
            {
                pub.Alerta(this, e.Message);
            }

        }

    }
}
