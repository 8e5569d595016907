/*
 * Plain holder for a single 64-bit property named id.
 */
namespace QuavoNia
{
    public class retid
    {
        public long id { get; set; }
    }
}
