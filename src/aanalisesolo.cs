/*
 * Edits the single soil-analysis record of the visit in pub.visitasel. OnCreate loads that record
 * through bdados.LerAnaliseVisita. If there is none, it prepares a new one with a fresh id and the
 * visit number; otherwise it copies the stored values into the boxes. The save text parses the
 * boxes back into the same object, passes it to bdados.IncluirAnaliseSolo and closes. Any parse or
 * database error becomes an alert, and the screen stays open.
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
    [Activity(Label = "Análise Solo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class aanalisesolo: Activity
    {
        EditText edatacoleta; EditText ecodcoleta; EditText elocalcoleta; EditText edataanalise; EditText eresultado;
        TextView tcancelar; TextView tgravar;
        visita_analise_solo analise;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.analisecoleta);

            edatacoleta = FindViewById<EditText>(Resource.Id.edit1);
            ecodcoleta = FindViewById<EditText>(Resource.Id.edit2);
            elocalcoleta = FindViewById<EditText>(Resource.Id.edit3);
            edataanalise = FindViewById<EditText>(Resource.Id.edit4);
            eresultado = FindViewById<EditText>(Resource.Id.edit5);

            tcancelar = FindViewById<TextView>(Resource.Id.cancelar);
            tcancelar.Click += delegate {
                Finish();
            };
            tgravar = FindViewById<TextView>(Resource.Id.gravar);
            tgravar.Click += delegate {
                try
                {
                    // The collection date is required; a blank or malformed date is shown as an
                    // alert, and nothing is saved.
                    analise.datacoleta = DateTime.Parse(edatacoleta.Text);
                    analise.amostra = ecodcoleta.Text.Trim();
                    analise.localamostra = elocalcoleta.Text.Trim();
                    // An empty analysis date is replaced by 01/01/1990, both on screen and in the
                    // saved record, so the parse below does not fail on a blank box.
                    if (edataanalise.Text.Trim() == "")
                    {
                        edataanalise.Text = "01/01/1990";
                    }
                    analise.dataanalise = DateTime.Parse(edataanalise.Text);
                    analise.analise = eresultado.Text.Trim();

                    bdados.IncluirAnaliseSolo(analise);

                    Finish();
                }
                catch (Exception e)
                {
                    pub.Alerta(this, e.Message);
                }
            };

            analise = bdados.LerAnaliseVisita(pub.visitasel);

            if (analise == null)
            {
                analise = new visita_analise_solo();
                analise.id = bdados.PrxAnaliseSolo();
                // The new id is one above the value PrxAnaliseSolo returns; for example, 7 gives
                // 8.
                analise.id++;
                analise.visita = pub.visitasel;
            }
            else
            {
                // Dates are written in the short "d" format of the current culture, the same
                // culture DateTime.Parse reads them back with on save.
                edatacoleta.Text = analise.datacoleta.ToString("d");
                ecodcoleta.Text = analise.amostra.Trim();
                elocalcoleta.Text = analise.localamostra.Trim();
                
                try
                {
                    edataanalise.Text = analise.dataanalise.ToString("d");
                } catch (Exception)
                {
                    edataanalise.Text = "01/01/1990";
                }

                // A null analysis text makes Trim throw, so the box is left empty instead.
                try
                {
                    eresultado.Text = analise.analise.Trim();
                }
                catch (Exception)
                {
                    eresultado.Text = "";
                }
            }

        }
    }
}
