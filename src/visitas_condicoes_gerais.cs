/*
 * SQLite row keyed by id that holds a collection date, a conditions text and up to three photo
 * strings.
 */
using System;
using SQLite;

namespace QuavoNia
{
    public class visitas_condicoes_gerais
    {
        [PrimaryKey]
        public long id { get; set; }
        public DateTime datacoleta { get; set; }
        public string condicoes { get; set; }
        public string foto1 { get; set; }
        public string foto2 { get; set; }
        public string foto3 { get; set; }
    }
}
