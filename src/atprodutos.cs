/*
 * Adds a product to the treatment in pub.tratamentosel for the visit in pub.visitasel. The search
 * button opens aachadefensivo, which leaves the chosen product's registro in pub.regsel and its
 * name in pub.txtsel; on return the name is shown. Saving needs that registro plus a quantity and
 * an order number. It then inserts a visita_tratamento_produtos through bdados.IncluirProduto and
 * closes.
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
    [Activity(Label = "Produtos", ScreenOrientation = ScreenOrientation.Portrait)]
    public class atprodutos : Activity
    {
        Button bvoltar; Button bpesquisar; Button bgravar; TextView tproduto; EditText eqtde; EditText eordem;
        visita_tratamento_produtos produto;
        Intent atividade;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.tvisita1);

            // Clearing pub.regsel on entry stops a product chosen on an earlier screen from being
            // saved here without a new search.
            pub.regsel = "";

            bvoltar = FindViewById<Button>(Resource.Id.button1);
            bvoltar.Click += delegate
            {
                Finish();
            };
            bpesquisar = FindViewById<Button>(Resource.Id.button2);
            bpesquisar.Click += delegate
            {
                atividade = new Intent(this, typeof(aachadefensivo));
                StartActivityForResult(atividade, 1);
            };
            bgravar = FindViewById<Button>(Resource.Id.button3);
            bgravar.Click += delegate
            {
                try
                {
                    if (pub.regsel.Trim() == "")
                    {
                        pub.Alerta(this, "Não há produto selecionado...");
                        return;
                    }
                    produto = new visita_tratamento_produtos();
                    produto.id = bdados.PrxProduto();
                    // The new id is one above the value PrxProduto returns; for example, 4 gives
                    // 5.
                    produto.id++;
                    produto.tratamento = pub.tratamentosel;
                    produto.visita = pub.visitasel;
                    produto.produto = pub.regsel.Trim();
                    // The quantity accepts a decimal and the order must be a whole number. Text
                    // that fails either parse shows the parse message, and nothing is saved.
                    produto.qtde = double.Parse(eqtde.Text);
                    produto.ordem = int.Parse(eordem.Text);

                    // A false result means bdados refused the insert; its resultado text gives the
                    // reason, and the screen stays open.
                    if (!bdados.IncluirProduto(produto))
                    {
                        pub.Alerta(this, bdados.resultado);
                        return;
                    }

                    Finish();
                }
                catch (Exception e)
                {
                    pub.Alerta(this, e.Message);
                }
            };
            tproduto = FindViewById<TextView>(Resource.Id.produto);
            eqtde = FindViewById<EditText>(Resource.Id.edit1);
            eordem = FindViewById<EditText>(Resource.Id.edit2);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                GC.Collect();
                if (requestCode == 1)
                {
                    atividade.Dispose();
                    // An empty pub.regsel means the search ended without a pick, so the label is
                    // left as it was.
                    if (pub.regsel.Trim() != "")
                    {
                        tproduto.Text = pub.txtsel.Trim();
                    }
                    GC.Collect();
                }
            }
            catch (Exception e)
            {
                pub.Alerta(this, e.Message);
            }
        }
    }
}
