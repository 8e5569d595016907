/*
 * Loads the treatment record for the visit in pub.visitasel into an editable form, creating and
 * storing a zeroed record first when none exists. The record's id is published in
 * pub.tratamentosel before the product list is built from bdados for the same visit. The save
 * button parses the fields back into the record, writes it through bdados.IncluirTratamento and
 * closes on success. The include button opens atprodutos for a result, and the list is rebuilt
 * when that screen returns.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace QuavoNia
{
    [Activity(Label = "Tratamento", ScreenOrientation = ScreenOrientation.Portrait)]
    public class atratamento : Activity
    {
        private TextView tvoltar;
        private EditText eqtdeagua;
        private EditText eordemagua;
        private EditText evazao;
        private EditText eunidvazao;
        private CheckBox cepi;
        private EditText eaplicacao;
        private EditText erepeticoes;
        private EditText eintervalo;
        private Button bgravar;
        private Button bincluir;
        private Button bexcluir;
        private ListView lista;
        /// <summary>
        /// Holds the record loaded or created in OnCreate; the save handler edits this same object
        /// in place.
        /// </summary>
        private visita_tratamento tratamento;
        private List<visita_tratamento_produtos> produtos;
        /// <summary>
        /// Kept as a field so OnActivityResult can dispose the Intent once atprodutos returns.
        /// </summary>
        private Intent atividade;
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.tratamento);

            tvoltar = FindViewById<TextView>(Resource.Id.tvsair);
            tvoltar.Click += (s, e) => { this.Finish(); };
            eqtdeagua = FindViewById<EditText>(Resource.Id.teqtdeagua);
            eordemagua = FindViewById<EditText>(Resource.Id.teordemagua);
            evazao = FindViewById<EditText>(Resource.Id.tevazao);
            eunidvazao = FindViewById<EditText>(Resource.Id.teunidvazao);
            erepeticoes = FindViewById<EditText>(Resource.Id.terepeticoes);
            eintervalo = FindViewById<EditText>(Resource.Id.teintervalo);
            cepi = FindViewById<CheckBox>(Resource.Id.cepi);
            eaplicacao = FindViewById<EditText>(Resource.Id.teaplicacao);
            bgravar = FindViewById<Button>(Resource.Id.bgravar);
            bgravar.Click += (s, e) =>
            {
                try
                {
                    // Any empty or non-numeric field makes a Parse call throw, so nothing is saved
                    // and the screen stays open. Fields assigned before the failing one remain
                    // changed on the in-memory record.
                    tratamento.agua = double.Parse(eqtdeagua.Text);
                    tratamento.ordemagua = int.Parse(eordemagua.Text);
                    tratamento.epi = cepi.Checked;
                    tratamento.vazao = double.Parse(evazao.Text);
                    tratamento.unidadevazao = eunidvazao.Text.Trim();
                    tratamento.aplicacao = eaplicacao.Text.Trim();
                    tratamento.repeticoes = int.Parse(erepeticoes.Text);
                    tratamento.intervalo = int.Parse(eintervalo.Text);
                    // A false result leaves the screen open and shows the message bdados left in
                    // resultado.
                    if (!bdados.IncluirTratamento(tratamento))
                        pub.Alerta(this, bdados.resultado);
                    else
                        this.Finish();
                }
                catch (Exception erro)
                {
                    pub.Alerta(this, erro.Message);
                }
            };
            bincluir = FindViewById<Button>(Resource.Id.bincluir);
            bincluir.Click += (s, e) =>
            {
                atividade = new Intent(this, typeof(atprodutos));
                // Request code 1 is the value OnActivityResult checks to refresh the list.
                this.StartActivityForResult(atividade, 1);
            };
            bexcluir = FindViewById<Button>(Resource.Id.bexcluir);
            lista = FindViewById<ListView>(Resource.Id.lista);
            try
            {
                this.tratamento = bdados.LerTratamento(pub.visitasel);
                if (this.tratamento == null)
                {
                    this.tratamento = new visita_tratamento();
                    // The new id is one more than the value returned here; for example, 7 gives 8.
                    this.tratamento.id = bdados.PrxTratamento();
                    this.tratamento.id++;
                    this.tratamento.visita = pub.visitasel;
                    this.tratamento.agua = 0;
                    this.tratamento.ordemagua = 0;
                    this.tratamento.epi = false;
                    this.tratamento.repeticoes = 0;
                    this.tratamento.intervalo = 0;
                    this.tratamento.aplicacao = "";
                    this.tratamento.vazao = 0;
                    this.tratamento.unidadevazao = "";
                    this.tratamento.tipo = 0;
                    // The blank record is stored right away, so reopening the screen reads it
                    // instead of creating another. The result of this call is not checked.
                    bdados.IncluirTratamento(this.tratamento);
                }
                pub.tratamentosel = tratamento.id;
                // The form shows rounded values, so saving without editing stores them rounded;
                // for example, 12.34 litres appears as "12.3" and is saved as 12.3.
                eqtdeagua.Text = tratamento.agua.ToString("0.#");
                eordemagua.Text = tratamento.ordemagua.ToString("0");
                // Flow always shows three decimals; for example, 1.5 appears as "1.500".
                evazao.Text = tratamento.vazao.ToString("0.000");
                eunidvazao.Text = tratamento.unidadevazao.Trim();
                erepeticoes.Text = tratamento.repeticoes.ToString("0");
                eintervalo.Text = tratamento.intervalo.ToString("0");
                cepi.Checked = tratamento.epi;
                eaplicacao.Text = tratamento.aplicacao.Trim();
                this.MontarProdutos();
            }
            catch (Exception erro)
            {
                pub.Alerta(this, erro.Message);
            }

        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            try
            {
                // The result code is not checked, so the list is refreshed even when atprodutos
                // was cancelled.
                GC.Collect();
                //Analisar resposta da atividade chamada
                if (requestCode == 1)
                {
                    //Liberar recursos da atividade chamada da memória
                    atividade.Dispose();
                    GC.Collect();
                    //Atualizar Produtos
                    this.MontarProdutos();
                }
            }
            catch (Exception erro)
            {
                pub.Alerta(this, erro.Message);
            }
        }
        private void MontarProdutos()
        {
            try
            {
                // Products are looked up by visit, not by treatment id. Each call replaces the
                // adapter with a fresh one over the new list.
                produtos = bdados.ListarProdutos(pub.visitasel);
                lista.Adapter = new visita_tratamento_produtosadapter(this, produtos);
            }
            catch (Exception erro)
            {
                pub.Alerta(this, erro.Message);
            }
        }
    }
}
