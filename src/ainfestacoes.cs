/*
 * Records weed or insect infestations for the visit in pub.visitasel, with pub.tinfesta choosing
 * the kind: "P" for weeds and "I" for insects and pests. The search button opens the matching
 * species search with the typed text as its filter, and the species chosen there is kept in idsel
 * and shown in the species box. Saving checks the severity, inserts a record of the selected kind,
 * reloads the list and clears the inputs. A long press on a row deletes that record and reloads
 * the list. Any other pub.tinfesta value loads no list and searches for or saves nothing.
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
    [Activity(Label = "Infestações", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ainfestacoes : Activity
    {
        EditText eespecie; EditText egravidade; CheckBox ctratado; TextView tvoltar; TextView ttipo; Button bpesquisar;Button bgravar;
        ListView lista;
        List<visita_insetos_pragas> insetos; List<visita_ervas_daninhas>ervas;
        Intent atividade;
        /// <summary>
        /// Id of the species picked in the search screen. It is 0 until a pick arrives, and saving
        /// is silently skipped while it is 0.
        /// </summary>
        long idsel;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.infestacoes);

            eespecie = FindViewById<EditText>(Resource.Id.edit1);
            egravidade = FindViewById<EditText>(Resource.Id.edit2);
            ctratado = FindViewById<CheckBox>(Resource.Id.check1);
            tvoltar = FindViewById<TextView>(Resource.Id.texto1);
            tvoltar.Click += delegate
            {
                Finish();
            };
            ttipo = FindViewById<TextView>(Resource.Id.titulo1);
            bpesquisar = FindViewById<Button>(Resource.Id.button1);
            bpesquisar.Click += delegate
            {
                try
                {
                    // Resetting atividade first lets the null check below catch an unknown
                    // pub.tinfesta.
                    atividade = null;
                    pub.filtro = eespecie.Text.Trim();
                    if (pub.tinfesta == "P")
                    {
                        atividade = new Intent(this, typeof(aacharervas));
                    }
                    if (pub.tinfesta == "I")
                    {
                        atividade = new Intent(this, typeof(aacharinseto));
                    }
                    if (atividade == null)
                    {
                        return;
                    }
                    StartActivityForResult(atividade, 1);
                }
                catch (Exception e)
                {
                    pub.Alerta(this, e.Message);
                }
            };
            bgravar = FindViewById<Button>(Resource.Id.button2);
            bgravar.Click += delegate {
                if (idsel == 0) return;
                // A blank or non-numeric severity reads as 0 and is refused below.
                int.TryParse(egravidade.Text, out int gravidade);
                // Only 1 to 4 pass; for example, "3" is saved as 3 and "5" is refused.
                if (gravidade<1 || gravidade>4)
                {
                    pub.Alerta(this, "Valores válidos para Gravidade: 1/2/3/4...");
                    return;
                }
                if (pub.tinfesta == "P")
                {
                    visita_ervas_daninhas erva = new visita_ervas_daninhas();
                    erva.id = bdados.PrxErvaDaninha();
                    // The new record id is one above what PrxErvaDaninha returns; for example, 12
                    // gives 13. The insect branch follows the same rule with PrxInseto.
                    erva.id++;
                    erva.visita = pub.visitasel;
                    erva.praga = idsel;
                    erva.gravidade = gravidade;
                    erva.incluitratamento = ctratado.Checked;
                    bdados.IncluirErvaDaninha(erva);

                    // Reloading rebuilds ervas, which the long-press handler indexes, so positions
                    // keep matching the rows shown.
                    montarErvas();

                    GC.Collect();
                    eespecie.Text = "";
                    egravidade.Text = "";
                    ctratado.Checked = false;

                    return;
                }
                if (pub.tinfesta == "I")
                {
                    visita_insetos_pragas inseto = new visita_insetos_pragas();
                    inseto.id = bdados.PrxInseto();
                    inseto.id++;
                    inseto.visita = pub.visitasel;
                    inseto.praga = idsel;
                    inseto.gravidade = gravidade;
                    inseto.incluitratamento = ctratado.Checked;
                    bdados.IncluirInsetos(inseto);

                    montarInsetos();

                    GC.Collect();
                    eespecie.Text = "";
                    egravidade.Text = "";
                    ctratado.Checked = false;

                    return;
                }
            };
            lista = FindViewById<ListView>(Resource.Id.listView1);
            // The row is deleted at once, with no confirmation, and the list is reloaded from
            // bdados so later positions stay aligned.
            lista.ItemLongClick += delegate (object s, AdapterView.ItemLongClickEventArgs e) {
                if (pub.tinfesta == "P")
                {
                    bdados.ExcluirErvaDaninha(ervas[e.Position].id);
                    montarErvas();
                }
                if (pub.tinfesta == "I")
                {
                    bdados.ExcluirInseto(insetos[e.Position].id);
                    montarInsetos();
                }
            };

            // The title and the first load happen after all handlers are attached, using the same
            // kind switch as search and save.
            if (pub.tinfesta == "P")
            {

                ttipo.Text = "ERVAS DANINHAS";
                montarErvas();

            }

            if (pub.tinfesta == "I")
            {

                ttipo.Text = "INSETOS/PRAGAS";
                montarInsetos();

            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                GC.Collect();
                if (requestCode == 1)
                {
                    atividade = null; GC.Collect();
                    // The search screens put -1 in pub.idsel when left with the back text, so a
                    // cancelled search keeps the previous choice.
                    if (pub.idsel == -1)
                    {
                        return;
                    }
                    idsel = pub.idsel;
                    eespecie.Text = pub.txtsel;
                }
            } catch (Exception e)
            {
                pub.Alerta(this, e.Message);
            }
        }

        /// <summary>
        /// Both loaders replace the backing list and the adapter together. An error in either
        /// becomes an alert, and the old list stays.
        /// </summary>
        private void montarErvas()
        {
            try {

                ervas = bdados.ListarErvasDaninhas(pub.visitasel);

                lista.Adapter = new visita_ervas_daninhasadapter(this, ervas);

            } catch (Exception e) {
                pub.Alerta(this, e.Message);
            }
        }

        private void montarInsetos()
        {
            try {
                insetos = bdados.ListarInsetosVisita(pub.visitasel);

                lista.Adapter = new visita_insetos_pragasadapter(this, insetos);

            } catch (Exception e) {
                pub.Alerta(this, e.Message);
            }
        }
    }
}
