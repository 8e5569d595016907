/*
 * Customer record stored in the cliente table; bdados searches it by nome and fantasia and reads
 * it by id.
 */
using SQLite;

namespace QuavoNia
{
    public class cliente
    {
        /// <summary>
        /// InsertOrReplace matches on id, so an imported customer with an existing id overwrites
        /// that row.
        /// </summary>
        [PrimaryKey]
        public long id { get; set; }
        public string nome { get; set; }
        public string fantasia { get; set; }
        public string cpfcnpj { get; set; }
        public string telefone1 { get; set; }
        public string telefone2 { get; set; }
        public string email { get; set; }
        public string cep { get; set; }
        public string endereco { get; set; }
        public string numero { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        public string cidade { get; set; }
        public string UF { get; set; }
    }
}
