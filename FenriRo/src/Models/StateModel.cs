/*
 * Maps one row of the SQLite table State to a state's numeric id, abbreviation and name, keyed by
 * StateID.
 */
using SQLite;
namespace FenriRo.Models
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [Table("State")]
    public class StateModel
    {
        public StateModel()
        {
        }

        [PrimaryKey]
        public int StateID { get; set; }

        public string Abbreviation { get; set; }
        public string Name { get; set; }
    }
}
