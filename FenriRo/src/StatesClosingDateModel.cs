/*
 * Carries a single ShouldDisplay flag, which the constructor sets to false so display starts off.
 */
namespace FenriRo
{
    public class StatesClosingDateModel
    {
        #region [ -- Constructor(s) -- ]

        public StatesClosingDateModel()
        {
            ShouldDisplay = false;
        }

        #endregion [ -- Constructor(s) -- ]

        #region [ -- Properties -- ]

        public bool ShouldDisplay { get; set; }

        #endregion [ -- Properties -- ]
    }
}
