/*
 * Lists cliente records in the adapterclientes row layout, showing a zero-padded id, the nome and
 * the fantasia for each client.
 */
namespace QuavoNia;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

public class clienteadapter : BaseAdapter<cliente>
{

    private readonly IList<cliente> _items;
    private readonly Context _context;

    public clienteadapter(Context context, IList<cliente> items)
    {
        _items = items;
        _context = context;
    }


    /// <summary>
    /// Row positions serve as item ids, so the client's own id must be read through the indexer.
    /// </summary>
    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterclientes, parent, false);
        }
        // The "000" format pads the id, so client 9 shows as "009".
        convertView.FindViewById<TextView>(Resource.Id.idcliente).Text = item.id.ToString("000");
        convertView.FindViewById<TextView>(Resource.Id.nomecliente).Text = item.nome.Trim();
        // nome and fantasia must both be non-null, because Trim is called on them directly.
        convertView.FindViewById<TextView>(Resource.Id.fantasiacliente).Text = item.fantasia.Trim();

        return convertView;
    }

    /// <summary>
    /// Any failure while reading the count is logged to the console and reported as zero rows.
    /// </summary>
    public override int Count
    {
        get
        {
            try
            {
                return _items.Count;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 0;
            }
        }
    }

    public override cliente this[int position] => _items[position];
}
