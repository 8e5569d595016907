/*
 * Searches pesticide products by brand or by active ingredient and hands the chosen one back
 * through the shared pub fields. OnCreate wires the views and clears pub.regsel and pub.txtsel.
 * When pub.filtro holds text, that text is put in the ingredient box and searched at once. A long
 * press on a result stores its registro and trimmed marca in pub and closes the screen.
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
    [Activity(Label = "Defensivos", ScreenOrientation = ScreenOrientation.Portrait)]
    public class aachadefensivo: Activity
    {
        TextView tvoltar; EditText emarca; EditText eingrediente; Button bpesquisar; ListView lista;
        List<defensivos> defensivo;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.defensivo1);

            tvoltar = FindViewById<TextView>(Resource.Id.voltar);
            // Leaving with the back text clears the selection, so the caller finds an empty
            // pub.regsel and can tell that nothing was picked.
            tvoltar.Click += delegate {
                pub.regsel = "";
                pub.txtsel = "";
                Finish();
            };
            emarca = FindViewById<EditText>(Resource.Id.edit1);
            eingrediente = FindViewById<EditText>(Resource.Id.edit2);
            bpesquisar = FindViewById<Button>(Resource.Id.button1);
            bpesquisar.Click += delegate {
                MontarConsulta();
            };
            lista = FindViewById<ListView>(Resource.Id.listView1);

            pub.regsel = "";
            pub.txtsel = "";
            if (pub.filtro.Trim() != "")
            {
                eingrediente.Text = pub.filtro.Trim();
                MontarConsulta();
            }

        }

        /// <summary>
        /// Fills the list from bdados. When both boxes hold text, the ingredient query runs second,
        /// so its results replace the brand results. Any exception from the lookup or the adapter
        /// is shown as an alert and the screen stays open.
        /// </summary>
        private void MontarConsulta()
        {

            try {
                
                if (emarca.Text.Trim() != "")
                {


                    defensivo = bdados.ListarDefensivosNome(emarca.Text);

                }

                if (eingrediente.Text.Trim() != "")
                {

                    defensivo = bdados.ListarDefensivosPrincipio(eingrediente.Text);

                }

                lista.Adapter = new defensivosadapter(this, defensivo);
                lista.ItemLongClick += delegate (object s, AdapterView.ItemLongClickEventArgs e) {
                    pub.regsel = defensivo[e.Position].registro;
                    pub.txtsel = defensivo[e.Position].marca.Trim();
                    Finish();
                };

            } catch (Exception e)
            {

                pub.Alerta(this, e.Message);

            }

        }

    }
}
