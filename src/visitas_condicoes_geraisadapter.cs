/*
 * ListView adapter over visitas_condicoes_gerais records, holding the context and list passed to
 * its constructor.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Net;
using Android.Provider;
using Android.Widget;

namespace QuavoNia
{
    public class visitas_condicoes_geraisadapter:BaseAdapter<visitas_condicoes_gerais>
    {
        /// <summary>
        /// The list is stored as given, so changes its owner makes to it are seen by Count and the
        /// indexer.
        /// </summary>
        private readonly IList<visitas_condicoes_gerais> _items;
        private readonly Context _context;

        public visitas_condicoes_geraisadapter(Context context,IList<visitas_condicoes_gerais> items)
        {
            this._items = items;
            this._context = context;
        }

        /// <summary>
        /// The row id is the list position, not the record's id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position,Android.Views.View convertView,Android.Views.ViewGroup parent)
        {
            var item = _items[position];
            var view = convertView;
            if (convertView == null)
            {
                Android.Views.LayoutInflater.FromContext(_context);
            };
            return view;
        }

        /// <summary>
        /// Reports zero rows when the list is null, because the exception thrown by Count is caught
        /// and written to the console.
        /// </summary>
        public override int Count
        {
            get
            {
                try
                {
                    return _items.Count;
                }catch(Exception err)
                {
                    Console.WriteLine(err.Message);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the record at a position, with no bounds handling of its own.
        /// </summary>
        public override visitas_condicoes_gerais this[int position]
        {
            get
            {
                return _items[position];
            }
        }
    }
}
