/*
 * Defines the record types that sqlite-net maps to tables, with [PrimaryKey] marking each table's
 * key. Most record types are paired with a BaseAdapter that hands a list of those records to an
 * Android list view. An adapter keeps the caller's list and a Context, reports row positions as
 * item ids, and answers Count and the indexer straight from that list. Adapters that render a row
 * inflate their layout only when Android passes in no recycled view, then fill that layout's
 * TextViews from the record at the given position. The visit, weed and insect adapters also call
 * bdados lookups for every row to turn stored numeric keys into names.
 */
namespace QuavoNia;
using Android.Runtime;
using Android.Systems;
using Android.Views;
using Newtonsoft.Json;
using Java.Text;
using SQLite;
using System;
using System.Collections.Generic;
using Android.Content;
using System.Linq.Expressions;
using Android.Widget;

/// <summary>
/// Comparison record that stores two sides as parallel product, quantity and value fields, plus a
/// numeric visita key, with every column numeric.
/// </summary>
public class comparativo
{
    /// <summary>
    /// sqlite-net uses id as the table key, so two stored rows cannot share the same id.
    /// </summary>
    [PrimaryKey]
    public long id { get; set; }
    public long produto1 { get; set; }
    public double qtde1 { get; set; }
    public double valor1 { get; set; }

    public long produto2 { get; set; }
    public double qtde2 { get; set; }
    public double valor2 { get; set; }

    public long visita { get; set; }



}

/// <summary>
/// The adapter stores the caller's list by reference, so items added to or removed from that list
/// are seen on the next Count or GetView call without building a new adapter.
/// </summary>
public class comparativoadapter : BaseAdapter<comparativo>
{
    private readonly IList<comparativo> _items;
    private readonly Context _context;

    public comparativoadapter(Context context, IList<comparativo> items)
    {
        _items = items;
        _context = context;
    }

    /// <summary>
    /// The item id is the row position, not the record's id, so it shifts when the list is
    /// reordered; read this[position].id when the stored key is needed.
    /// </summary>
    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

    /// <summary>
    /// Any exception while reading the list's count is written to the console and reported as zero
    /// rows, so the view shows empty instead of failing. A null list reaches this point as a
    /// NullReferenceException and is handled the same way.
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

    /// <summary>
    /// The indexer reads the list directly, so a position outside 0..Count-1 throws instead of
    /// returning null.
    /// </summary>
    public override comparativo this[int position] => _items[position];
}


/// <summary>
/// Crop catalogue record holding nomecomum, especie and grupo as text, keyed by a numeric id.
/// </summary>
public class culturas
{
    [PrimaryKey]
    public long id { get; set; }
    public string nomecomum { get; set; }
    public string especie { get; set; }
    public string grupo { get; set; }
}

public class culturasadapter : BaseAdapter<culturas>
{
    private readonly IList<culturas> _items;
    private readonly Context _context;

    public culturasadapter(Context context, IList<culturas> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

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

    public override culturas this[int position] => _items[position];
}


/// <summary>
/// Product registry record keyed by the text in registro rather than a number, so uniqueness and
/// lookups depend on that exact string.
/// </summary>
public class defensivos
{
    [PrimaryKey]
    public string registro { get; set; }
    public string marca { get; set; }
    public string ingredientes { get; set; }
    public string tipo { get; set; }
    public string empresa { get; set; }
    public DateTime dataregistro { get; set; }
    public long toxicidade { get; set; }
    public long periculosidade { get; set; }
}

/// <summary>
/// Lists defensivos records, showing marca and ingredientes in each row of the adapterdefensivos
/// layout.
/// </summary>
public class defensivosadapter : BaseAdapter<defensivos>
{
    private readonly IList<defensivos> _items;
    private readonly Context _context;

    public defensivosadapter(Context context, IList<defensivos> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            // Passing parent with attachToRoot false gives the row its layout parameters without
            // adding it to the parent, because the list view adds rows itself and an AdapterView
            // rejects addView.
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterdefensivos, parent, false);

        }
        // Trim is called directly on marca and ingredientes, so both must be non-null for the row
        // to render.
        convertView.FindViewById<TextView>(Resource.Id.pragad1).Text = item.marca.Trim();
        convertView.FindViewById<TextView>(Resource.Id.pragad2).Text = item.ingredientes.Trim();

        return convertView;
    }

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

    public override defensivos this[int position] => _items[position];
}


/// <summary>
/// Login record holding nome, senha and the text fields admin and appliberada; this code gives no
/// meaning to their values.
/// </summary>
public class login
{
    [PrimaryKey]
    public long id { get; set; }
    public string nome { get; set; }
    public string senha { get; set; }
    public string admin { get; set; }
    public string appliberada { get; set; }
}

public class loginadapter : BaseAdapter<login>
{
    private readonly IList<login> _items;
    private readonly Context _context;

    public loginadapter(Context context, IList<login> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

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

    public override login this[int position] => _items[position];
}


/// <summary>
/// Plot record: propriedade is the key that visitaadapter passes to bdados.LerPropriedade, cultura
/// and variante are stored as numbers, and the rest holds sowing and harvest dates, expected and
/// harvested yield, and coordinates.
/// </summary>
public class lotes
{
    [PrimaryKey]
    public long id { get; set; }
    public long propriedade { get; set; }
    public double areaplantada { get; set; }
    public long cultura { get; set; }
    public long variante { get; set; }
    public DateTime datasemeia { get; set; }
    public DateTime datacolheita { get; set; }
    public double prodesperada { get; set; }
    public double prodcolhida { get; set; }
    public double longitude { get; set; }
    public double latitude { get; set; }
}

/// <summary>
/// Display shape for lotesadapter that pairs a plot id with its culture as text, unlike the numeric
/// lotes.cultura; it has no [PrimaryKey].
/// </summary>
public class listalotes
{
    public long id { get; set; }
    public string cultura { get; set; }
}

/// <summary>
/// Adapts listalotes rather than lotes, so callers must first build the id-and-text projection.
/// </summary>
public class lotesadapter : BaseAdapter<listalotes>
{
    private readonly IList<listalotes> _items;
    private readonly Context _context;

    public lotesadapter(Context context, IList<listalotes> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterlotes, parent, false);
        }
        // The id is formatted with at least three digits: 7 shows as "007" and 42 as "042", while
        // 1234 stays "1234".
        convertView.FindViewById<TextView>(Resource.Id.idlote).Text = item.id.ToString("000");
        // cultura must be non-null, because Trim is called on it.
        convertView.FindViewById<TextView>(Resource.Id.culturalote).Text = item.cultura.Trim();

        return convertView;
    }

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

    public override listalotes this[int position] => _items[position];
}


/// <summary>
/// Insect pest record holding cultura, especie and two optional common names, keyed by id.
/// </summary>
public class pragas_insetos
{
    [PrimaryKey]
    public long id { get; set; }
    public string cultura { get; set; }
    public string especie { get; set; }
    public string nomecomum1 { get; set; }
    public string nomecomum2 { get; set; }
}

/// <summary>
/// Lists pragas_insetos records in the adapterpragasragas layout, one text view each for the
/// species and the two common names.
/// </summary>
public class pragas_insetosadapter : BaseAdapter<pragas_insetos>
{
    private readonly IList<pragas_insetos> _items;
    private readonly Context _context;

    public pragas_insetosadapter(Context context, IList<pragas_insetos> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterpragasragas, parent, false);
        }
        // Null common names become empty strings before Trim, so a missing name shows as blank
        // instead of throwing. This writes back into the record held in the list, so afterwards
        // that item holds "" instead of null.
        if (item.nomecomum1 == null) item.nomecomum1 = "";
        if (item.nomecomum2 == null) item.nomecomum2 = "";

        // The mapping runs especie to nomecomumragas, nomecomum1 to especieragas and nomecomum2 to
        // ragas. especie is not replaced when null above, so it must be set.
        convertView.FindViewById<TextView>(Resource.Id.nomecomumragas).Text = item.especie.Trim();
        convertView.FindViewById<TextView>(Resource.Id.especieragas).Text = item.nomecomum1.Trim();
        convertView.FindViewById<TextView>(Resource.Id.ragas).Text = item.nomecomum2.Trim();

        return convertView;
    }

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

    public override pragas_insetos this[int position] => _items[position];
}


/// <summary>
/// Weed record holding especie and up to four common-name fields, keyed by id.
/// </summary>
public class pragas_plantas
{
    [PrimaryKey]
    public long id { get; set; }
    public string especie { get; set; }
    public string nomecomum { get; set; }
    public string nomecomum1 { get; set; }
    public string nomecomum2 { get; set; }
    public string nomecomum3 { get; set; }
}

/// <summary>
/// Lists pragas_plantas records in the adapterpragasdaninhas layout.
/// </summary>
public class pragas_plantasadapter : BaseAdapter<pragas_plantas>
{
    private readonly IList<pragas_plantas> _items;
    private readonly Context _context;

    public pragas_plantasadapter(Context context, IList<pragas_plantas> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterpragasdaninhas, parent, false);
        }
        // nomecomum, nomecomum1 and nomecomum2 are defaulted to "" inside the stored record so
        // Trim cannot meet null; nomecomum3 is not shown by this adapter.
        if (item.nomecomum == null) item.nomecomum = "";
        if (item.nomecomum1 == null) item.nomecomum1 = "";
        if (item.nomecomum2 == null) item.nomecomum2 = "";

        // The mapping runs especie to k1nomecomum, nomecomum to especiek1, nomecomum1 to k1Id and
        // nomecomum2 to k2nomecomum. especie has no default, so it must be non-null.
        convertView.FindViewById<TextView>(Resource.Id.k1nomecomum).Text = item.especie.Trim();
        convertView.FindViewById<TextView>(Resource.Id.especiek1).Text = item.nomecomum.Trim();
        convertView.FindViewById<TextView>(Resource.Id.k1Id).Text = item.nomecomum1.Trim();
        convertView.FindViewById<TextView>(Resource.Id.k2nomecomum).Text = item.nomecomum2.Trim();

        return convertView;
    }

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

    public override pragas_plantas this[int position] => _items[position];
}


/// <summary>
/// Professional record holding nome, cpf, registro and two phone fields, keyed by id.
/// </summary>
public class profissionais
{
    [PrimaryKey]
    public long id { get; set; }
    public string nome { get; set; }
    public string cpf { get; set; }
    public string registro { get; set; }
    public string telefone1 { get; set; }
    public string telefone2 { get; set; }
}

/// <summary>
/// Lists profissionais records using the adapterusuario row layout, showing the id and nome.
/// </summary>
public class profissionaisadapter : BaseAdapter<profissionais>
{
    private readonly IList<profissionais> _items;
    private readonly Context _context;

    public profissionaisadapter(Context context, IList<profissionais> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterusuario, parent, false);
        }
        // The id is shown without padding, unlike the adapters that use "000", so 7 displays as
        // "7".
        convertView.FindViewById<TextView>(Resource.Id.uid).Text = item.id.ToString();
        convertView.FindViewById<TextView>(Resource.Id.unomeusuario).Text = item.nome.Trim();

        return convertView;
    }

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

    public override profissionais this[int position] => _items[position];
}


/// <summary>
/// Property record: cliente is the key that visitaadapter passes to bdados.LerCliente, and the
/// remaining fields hold registration, document, address, contact and total area.
/// </summary>
public class propriedades
{
    [PrimaryKey]
    public long id { get; set; }
    public long cliente { get; set; }
    public string cadpro { get; set; }
    public string cnpjcpf { get; set; }
    public long cep { get; set; }
    public string endereco { get; set; }
    public string numero { get; set; }
    public string complemento { get; set; }
    public string bairro { get; set; }
    public string uf { get; set; }
    public string telefone { get; set; }
    public double areatotal { get; set; }
    public string contato { get; set; }
    public string nome { get; set; }
}

/// <summary>
/// Lists propriedades records with a padded id, the name, and one combined address line.
/// </summary>
public class propriedadesadapter : BaseAdapter<propriedades>
{
    private readonly IList<propriedades> _items;
    private readonly Context _context;

    public propriedadesadapter(Context context, IList<propriedades> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterpropriedades, parent, false);
        }
        // With the "000" format, property 5 shows as "005".
        convertView.FindViewById<TextView>(Resource.Id.ipropriedade).Text = item.id.ToString("000");
        convertView.FindViewById<TextView>(Resource.Id.propriedadenome).Text = item.nome.Trim();
        // endereco and bairro are joined with a space and the whole string is trimmed, so an empty
        // bairro leaves no trailing space: "Rua A" + " " + "" gives "Rua A ", which trims to "Rua
        // A". Both fields must be non-null.
        convertView.FindViewById<TextView>(Resource.Id.propriedadeadd).Text = (item.endereco.Trim() + " " + item.bairro.Trim()).Trim();

        return convertView;
    }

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

    public override propriedades this[int position] => _items[position];
}


/// <summary>
/// Variety record holding denominacao, a numeric cultura, registration details and dataregistro,
/// keyed by id.
/// </summary>
public class variantes
{
    [PrimaryKey]
    public long id { get; set; }
    public string denominacao { get; set; }
    public long cultura { get; set; }
    public string tiporegistro { get; set; }
    public string requerente { get; set; }
    public string situacao { get; set; }
    public string pedido { get; set; }
    public string transformacao { get; set; }
    public string regiaoadaptacao { get; set; }
    public DateTime dataregistro { get; set; }
}

public class variantesadapter : BaseAdapter<variantes>
{
    private readonly IList<variantes> _items;
    private readonly Context _context;

    public variantesadapter(Context context, IList<variantes> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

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

    public override variantes this[int position] => _items[position];
}


/// <summary>
/// Visit record: lote is the key that visitaadapter passes to bdados.LerLote, and it also holds the
/// visit date, a numeric profissional, the feita and realizada text, obs, and proximavisita.
/// </summary>
public class visita
{
    [PrimaryKey]
    public long id { get; set; }
    public long lote { get; set; }
    public DateTime data { get; set; }
    public long profissional { get; set; }
    public string feita { get; set; }
    /// <summary>
    /// When realizada is null, Json.NET leaves it out of serialized output, and a JSON null for it
    /// is skipped on reading.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string realizada { get; set; }
    public string obs { get; set; }
    /// <summary>
    /// DateTime cannot be null, so serialized output always includes this field; on reading, a JSON
    /// null is skipped instead of failing to convert, and the property keeps its default.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DateTime proximavisita { get; set; }
}

/// <summary>
/// Each row shows the visit date with the client, property and plot it resolves through three
/// bdados lookups, so every rendered row makes those calls.
/// </summary>
public class visitaadapter : BaseAdapter<visita>
{
    private readonly IList<visita> _items;
    private readonly Context _context;

    public visitaadapter(Context context, IList<visita> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adaptervisitas, parent, false);
        }
        // Lookup chain: visit.lote gives the plot, plot.propriedade gives the property, and
        // property.cliente gives the client. Each null result is replaced with a placeholder so
        // the next lookup and the labels still have values.
        lotes vs_lote = bdados.LerLote(item.lote);
        // A missing plot becomes one with id 0 and propriedade 0, so LerPropriedade(0) is asked
        // next and the row shows "Talhão: 0".
        if (vs_lote == null) { vs_lote = new lotes(); vs_lote.propriedade = 00; vs_lote.id = 00; }
        propriedades vs_prop = bdados.LerPropriedade(vs_lote.propriedade);
        // A missing property is named "SEM PROPRIEDADE" and given cliente 0, which is then passed
        // to LerCliente.
        if (vs_prop == null) { vs_prop = new propriedades(); vs_prop.nome = "SEM PROPRIEDADE"; vs_prop.cliente = 00; }
        cliente vs_cliente = bdados.LerCliente(vs_prop.cliente);
        // A missing client shows as "Cliente: SEM CLIENTE".
        if (vs_cliente == null) { vs_cliente = new cliente(); vs_cliente.nome = "SEM CLIENTE"; }

        // In "dd/MM/yyyy" the '/' is replaced by the current culture's date separator, and the day
        // and month are zero-padded, for example 05/03 for the fifth of March.
        convertView.FindViewById<TextView>(Resource.Id.vsdata).Text = "Data: " + item.data.ToString("dd/MM/yyyy");
        convertView.FindViewById<TextView>(Resource.Id.vsadd).Text = "Cliente: " + vs_cliente.nome.Trim();
        convertView.FindViewById<TextView>(Resource.Id.vsadd1).Text = "Propriedade: " + vs_prop.nome.Trim();
        convertView.FindViewById<TextView>(Resource.Id.vsadd2).Text = "Talhão: " + vs_lote.id.ToString();
        // The three looked-up records are released and a full garbage collection is forced each
        // time a row is filled.
        vs_lote = null;
        vs_prop = null;
        vs_cliente = null;
        GC.Collect();

        return convertView;
    }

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

    public override visita this[int position] => _items[position];
}


/// <summary>
/// Soil-analysis record tied to a numeric visita, holding sample text, sample location, collection
/// and analysis dates, and the analysis text.
/// </summary>
public class visita_analise_solo
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public string amostra { get; set; }
    public string localamostra { get; set; }
    public DateTime datacoleta { get; set; }
    public DateTime dataanalise { get; set; }
    public string analise { get; set; }
}

public class visita_analise_soloadapter : BaseAdapter<visita_analise_solo>
{
    private readonly IList<visita_analise_solo> _items;
    private readonly Context _context;

    public visita_analise_soloadapter(Context context, IList<visita_analise_solo> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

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

    public override visita_analise_solo this[int position] => _items[position];
}


/// <summary>
/// Harvest record tied to a numeric visita, holding the date, the amount colhido and its unit as
/// text.
/// </summary>
public class visita_colheira
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public DateTime data { get; set; }
    public double colhido { get; set; }
    public string unidadecolheita { get; set; }

}

public class visita_colheiraadapter : BaseAdapter<visita_colheira>
{
    private readonly IList<visita_colheira> _items;
    private readonly Context _context;

    public visita_colheiraadapter(Context context, IList<visita_colheira> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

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

    public override visita_colheira this[int position] => _items[position];
}


/// <summary>
/// Weed observation on a visit: praga is the key passed to bdados.LerPlantas, gravidade is a
/// number, and incluitratamento marks whether treatment is included.
/// </summary>
public class visita_ervas_daninhas
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public long praga { get; set; }
    public long gravidade { get; set; }
    public bool incluitratamento { get; set; }
}

/// <summary>
/// Uses the adapterpraga layout, which it shares with the insect adapter, so both lists look the
/// same.
/// </summary>
public class visita_ervas_daninhasadapter : BaseAdapter<visita_ervas_daninhas>
{
    private readonly IList<visita_ervas_daninhas> _items;
    private readonly Context _context;

    public visita_ervas_daninhasadapter(Context context, IList<visita_ervas_daninhas> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterpraga, parent, false);
        }
        // The numeric praga is passed as text, and the result's especie is used without a null
        // check, so every praga must resolve to a record.
        var lerplanta = bdados.LerPlantas(item.praga.ToString());

        convertView.FindViewById<TextView>(Resource.Id.praganome).Text = lerplanta.especie.Trim();
        // The severity label is built directly from the number, so gravidade 3 shows as "Grav.:
        // 3".
        convertView.FindViewById<TextView>(Resource.Id.graviadade).Text = "Grav.: " + item.gravidade.ToString();
        string sim = "";
        // The boolean becomes "Tratamento: SIM" when true and "Tratamento: NÃO" when false.
        if (item.incluitratamento) { sim = "Tratamento: SIM"; } else { sim = "Tratamento: NÃO"; }
        convertView.FindViewById<TextView>(Resource.Id.tratamento).Text = sim;

        return convertView;
    }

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

    public override visita_ervas_daninhas this[int position] => _items[position];
}


/// <summary>
/// Insect observation on a visit, with the same fields as the weed one; here praga is the key for
/// bdados.LerInsetos.
/// </summary>
public class visita_insetos_pragas
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public long praga { get; set; }
    public long gravidade { get; set; }
    public bool incluitratamento { get; set; }
}

public class visita_insetos_pragasadapter : BaseAdapter<visita_insetos_pragas>
{
    private readonly IList<visita_insetos_pragas> _items;
    private readonly Context _context;

    public visita_insetos_pragasadapter(Context context, IList<visita_insetos_pragas> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterpraga, parent, false);
        }
        // The insect key is passed as text to bdados.LerInsetos, and the result must be non-null
        // for especie to be read.
        var lerinseto = bdados.LerInsetos(item.praga.ToString());

        convertView.FindViewById<TextView>(Resource.Id.praganome).Text = lerinseto.especie.Trim();
        convertView.FindViewById<TextView>(Resource.Id.graviadade).Text = "Grav.: " + item.gravidade.ToString();
        string sim = "";
        if (item.incluitratamento) { sim = "Tratamento: SIM"; } else { sim = "Tratamento: NÃO"; }
        convertView.FindViewById<TextView>(Resource.Id.tratamento).Text = sim;

        return convertView;
    }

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

    public override visita_insetos_pragas this[int position] => _items[position];
}


/// <summary>
/// Rainfall entry on a visit: date and millimetres recorded.
/// </summary>
public class visita_pluviometria
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public DateTime data { get; set; }
    public double mmincidencia { get; set; }
}

public class visita_pluviometriaadapter : BaseAdapter<visita_pluviometria>
{
    private readonly IList<visita_pluviometria> _items;
    private readonly Context _context;

    public visita_pluviometriaadapter(Context context, IList<visita_pluviometria> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            // Rows use the adapterchuvas layout, with one view for the date and one for the
            // millimetres.
            convertView = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.adapterchuvas, parent, false);
        }
        convertView.FindViewById<TextView>(Resource.Id.chuvasdata).Text = item.data.ToString("dd/MM/yyyy");
        // The millimetres are rounded to a whole number with at least two digits: 5.6 shows as
        // "06", 12.3 as "12" and 0 as "00".
        convertView.FindViewById<TextView>(Resource.Id.chuvasmm).Text = item.mmincidencia.ToString("00");

        return convertView;
    }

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

    public override visita_pluviometria this[int position] => _items[position];
}


/// <summary>
/// Treatment record for a visit holding water volume, application text, water order, flow rate and
/// its unit, a PPE flag, repetitions, interval and a numeric tipo.
/// </summary>
public class visita_tratamento
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public double agua { get; set; }
    public string aplicacao { get; set; }
    public long ordemagua { get; set; }
    public double vazao { get; set; }
    public string unidadevazao { get; set; }
    public bool epi { get; set; }
    public long repeticoes { get; set; }
    public long intervalo { get; set; }
    public long tipo { get; set; }

}


public class visita_tratamentoadapter : BaseAdapter<visita_tratamento>
{
    private readonly IList<visita_tratamento> _items;
    private readonly Context _context;

    public visita_tratamentoadapter(Context context, IList<visita_tratamento> items)
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position) => position;

    public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
    {
        var item = _items[position];
        if (convertView == null)
        {
            LayoutInflater.FromContext(_context);
        }

        return convertView;
    }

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

    public override visita_tratamento this[int position] => _items[position];
}


/// <summary>
/// Product line of a treatment, linked by the numeric visita and tratamento keys, with produto as
/// text, a quantity and an ordem for sequencing; it has no adapter here.
/// </summary>
public class visita_tratamento_produtos
{
    [PrimaryKey]
    public long id { get; set; }
    public long visita { get; set; }
    public long tratamento { get; set; }
    public string produto { get; set; }
    public double qtde { get; set; }
    public long ordem { get; set; }

}
