/*
 * Insect and pest counterpart of the weed search: it queries bdados.ListarInsetos with the typed
 * name and returns the chosen species through pub.idsel and pub.txtsel. A long press hands back
 * the row's id and especie and closes the screen. The back text hands back -1 and an empty name,
 * so the caller can tell that nothing was chosen. Text arriving in pub.filtro is placed in the box
 * and searched right away.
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
    [Activity(Label = "Insetos/Pragas", ScreenOrientation = ScreenOrientation.Portrait)]
    public class aacharinseto: Activity
    {
        TextView tvoltar; EditText eoque; TextView tpesquisar; ListView lista;
        List<pragas_insetos> insetos;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.acharpragaplanta1);

            tvoltar = FindViewById<TextView>(Resource.Id.voltar);
            tvoltar.Click += delegate {
                pub.idsel = -1;
                pub.txtsel = "";
                Finish();
            };
            eoque = FindViewById<EditText>(Resource.Id.edit1);
            tpesquisar = FindViewById<TextView>(Resource.Id.pesquisar);
            tpesquisar.Click += delegate {
                montarPesquisa();
            };
            lista = FindViewById<ListView>(Resource.Id.listView1);
            // The position indexes the insetos list from the last search, which is the same list
            // the adapter shows.
            lista.ItemLongClick += delegate (object s, AdapterView.ItemLongClickEventArgs e) {
                pub.idsel = insetos[e.Position].id;
                pub.txtsel = insetos[e.Position].especie;
                Finish();
            };
            if (pub.filtro.Trim() != "")
            {
                eoque.Text = pub.filtro.Trim();
                montarPesquisa();
            }
        }

        private void montarPesquisa()
        {
            try
            {

                // Whitespace-only input is ignored, so the previous results stay on screen.
                if (eoque.Text.Trim() == "")
                {
                    return;
                }

                insetos = bdados.ListarInsetos(eoque.Text.Trim());

                lista.Adapter = new pragas_insetosadapter(this, insetos);

            }
            catch (Exception e)
            {
                pub.Alerta(this, e.Message);
            }
        }

    }
}
