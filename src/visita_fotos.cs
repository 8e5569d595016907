/*
 * SQLite row keyed by id that links a photo string to a visit id and a sequence number.
 */
using SQLite;

namespace QuavoNia
{
    public class visita_fotos
    {
        [PrimaryKey]
        public long id { get; set; }
        public long visita { get; set; }
        public string foto { get; set; }
        public int seq { get; set; }
    }
}
