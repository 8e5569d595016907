/*
 * Settings record kept as the single row of the cfg table; bdados replaces it by deleting every
 * row and inserting this one.
 */
namespace QuavoNia
{
    public class cfg
    {
        public string servidor { get; set; }
        public string usuario { get; set; }
        public string senha { get; set; }
        public string operacional { get; set; }
        public string administrativo { get; set; }
        public long profissional { get; set; }
        public string profnome { get; set; }
        public string chaveapp { get; set; }
        public bool liberada { get; set; }
    }
}
