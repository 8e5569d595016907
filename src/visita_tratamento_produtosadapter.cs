using System;
using System.Collections.Generic;
using Android.Content;
using Android.Net;
using Android.Provider;
using Android.Widget;

namespace QuavoNia
{
    /// <summary>
    /// ListView adapter that shows each treatment product row with the pesticide brand name, looked
    /// up by product id, plus its quantity and order.
    /// </summary>
    public class visita_tratamento_produtosadapter:BaseAdapter<visita_tratamento_produtos>
    {
        private readonly IList<visita_tratamento_produtos> _items;
        private readonly Context _context;

        public visita_tratamento_produtosadapter(Context context,IList<visita_tratamento_produtos> items)
        {
            this._items = items;
            this._context = context;
        }

        /// <summary>
        /// The row id is the list position, not a database key.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Reuses a recycled row when one is given. The name is cleared first so a reused row never
        /// keeps the previous product's brand when the lookup finds nothing. Example: qtde 2.5 and
        /// ordem 3 show "Qtde: 2.500 / Ordem: 3".
        /// </summary>
        public override Android.Views.View GetView(int position,Android.Views.View convertView,Android.Views.ViewGroup parent)
        {
            var item = _items[position];
            var view = convertView;
            if (view == null)
            {
                view = Android.Views.LayoutInflater.FromContext(_context).Inflate(Resource.Layout.item_visita_tratamento_produtos,parent,false);
            };
            view.FindViewById<TextView>(Resource.Id.nome).Text= "";
            // One database lookup is made for each row drawn.
            defensivos def=bdados.LocalizarDefensivo(item.produto);
            if( def != null )
            {
                view.FindViewById<TextView>(Resource.Id.nome).Text = def.marca.Trim();
            }
            view.FindViewById<TextView>(Resource.Id.descricao).Text = "Qtde: " + item.qtde.ToString("0.000") + " / Ordem: " + item.ordem.ToString("0");
            return view;
        }

        public override int Count
        {
            get
            {
                try
                {
                    // A null list throws here and is reported as zero rows.
                    return _items.Count;
                }catch(Exception err)
                {
                    Console.WriteLine(err.Message);
                    return 0;
                }
            }
        }

        public override visita_tratamento_produtos this[int position]
        {
            get
            {
                return _items[position];
            }
        }
    }
}
