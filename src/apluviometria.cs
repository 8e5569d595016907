/*
 * Logs rainfall readings for the visit in pub.visitasel and lists those already stored. Saving
 * parses the date and the millimetres, stores a new visita_pluviometria through
 * bdados.GravarChuva, clears both boxes and reloads the list. A parse or database error shows an
 * alert and leaves the typed values in place.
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
    [Activity(Label = "Incidência Pluviometrica", ScreenOrientation = ScreenOrientation.Portrait)]
    public class apluviometria: Activity
    {
        TextView tvoltar; TextView tgravar; EditText edata; EditText emm; ListView lista;
        List<visita_pluviometria> lchuvas;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.pluv);

            tvoltar = FindViewById<TextView>(Resource.Id.voltar);
            tvoltar.Click += delegate
            {
                Finish();
            };
            tgravar = FindViewById<TextView>(Resource.Id.texto1);
            // The handler reads edata and emm, which are looked up further down in OnCreate. This
            // works because the handler only runs on a tap, after OnCreate has finished.
            tgravar.Click += delegate
            {
                try
                {
                    visita_pluviometria chuva = new visita_pluviometria();
                    chuva.id = bdados.PrxChuva();
                    // The new id is one above the value PrxChuva returns; for example, 20 gives
                    // 21.
                    chuva.id++;
                    chuva.visita = pub.visitasel;
                    chuva.data = DateTime.Parse(edata.Text);
                    chuva.mmincidencia = double.Parse(emm.Text);
                    bdados.GravarChuva(chuva);

                    GC.Collect();
                    edata.Text = "";
                    emm.Text = "";

                    montarLista();
                } catch (Exception e)
                {
                    pub.Alerta(this, e.Message);
                }
            };
            edata = FindViewById<EditText>(Resource.Id.edit1);
            emm = FindViewById<EditText>(Resource.Id.edit2);
            lista = FindViewById<ListView>(Resource.Id.listView1);

            montarLista();
        }

        /// <summary>
        /// Loads the readings for the current visit. On failure an alert appears, and the previous
        /// list stays.
        /// </summary>
        private void montarLista()
        {
            try { 

                lchuvas = bdados.ListarChuvas(pub.visitasel);

                lista.Adapter = new visita_pluviometriaadapter(this, lchuvas);

            } catch (Exception e) {
                pub.Alerta(this, e.Message);
            }
        }
    }
}
