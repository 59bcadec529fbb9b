/*
 * View model that exposes an observable list of ResultsPageModel items for a page showing several
 * offers.
 */
namespace FenriRo
{
    public class MultipleOffersPageModel : BaseViewModel
    {
        #region [ -- Observable Collections -- ]

        private System.Collections.ObjectModel.ObservableCollection<ResultsPageModel> _resultsPageModels = new System.Collections.ObjectModel.ObservableCollection<ResultsPageModel>();
        public System.Collections.ObjectModel.ObservableCollection<ResultsPageModel> ResultsPageModels
        { get { return _resultsPageModels; } set { _resultsPageModels = value; OnPropertyChanged("ResultsPageModels"); } }

        #endregion [ -- Observable Collections -- ]
    }
}
