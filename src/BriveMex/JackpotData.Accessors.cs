// Project class part (was missing): the property names by which the Gen A lobby and slot files read BriveMex.JackpotData.
namespace BriveMex
{
    public partial class JackpotData
    {
        public long Grand { get { return grand; } }
        public long Major { get { return major; } }
        public long Minor { get { return minor; } }
        public long Mini { get { return mini; } }
        public string Id { get { return id; } }
        public string Name { get { return name; } }
    }
}
