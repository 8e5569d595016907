/*
 * Looks up weed species by name and returns the chosen one to the calling screen through pub.idsel
 * and pub.txtsel. A long press on a row stores that row's id and especie and finishes. The back
 * text stores -1 and an empty name, which callers read as no choice. When pub.filtro holds text on
 * entry, it is copied into the search box and searched at once.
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
    [Activity(Label = "Ervas Daninhas", ScreenOrientation = ScreenOrientation.Portrait)]
    public class aacharervas : Activity
    {
        TextView tvoltar; EditText eoque; TextView tpesquisar; ListView lista;
        List<pragas_plantas> plantas;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.acharpragaplanta);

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
            lista.ItemLongClick += delegate(object s,AdapterView.ItemLongClickEventArgs e) {
                pub.idsel = plantas[e.Position].id;
                pub.txtsel = plantas[e.Position].especie; 
                Finish();
            };
            if (pub.filtro.Trim() != "")
            {
                eoque.Text = pub.filtro.Trim();
                montarPesquisa();
            }
        }

        /// <summary>
        /// A blank search box returns early and leaves the list shown before. Otherwise the trimmed
        /// text goes to bdados.ListarPlantas, and the list shown is replaced.
        /// </summary>
        private void montarPesquisa()
        {
            try {

                if (eoque.Text.Trim() == "")
                {
                    return;
                }

                plantas = bdados.ListarPlantas(eoque.Text.Trim());

                lista.Adapter = new pragas_plantasadapter(this, plantas); 

            } catch (Exception e)
            {
                pub.Alerta(this, e.Message);
            }
        }


    }
}
