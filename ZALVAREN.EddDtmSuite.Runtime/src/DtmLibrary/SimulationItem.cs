/*
 * Holds one simulation entry: a name, a text id, and two integer indexes named Vvo3Index and
 * RangeVvo3Index, all set by the constructor.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SimulationItem
    {
        public string Name;
        public string TextId;
        public int Vvo3Index;
        public int RangeVvo3Index;
        public SimulationItem(string name, string TextId, int Vvo3Index,int RangeVvo3Index)
        {
            this.Name = name;
            this.TextId = TextId;
            this.Vvo3Index = Vvo3Index;
            this.RangeVvo3Index = RangeVvo3Index;
        }
    }
}
