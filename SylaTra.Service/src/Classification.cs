/*
 * Plain id and name pair with no behaviour of its own.
 */
namespace SylaTra.Service
{
    public class Classification
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
