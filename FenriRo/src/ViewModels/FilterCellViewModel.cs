/*
 * Backs a selectable list cell whose image name is "checkmark" while selected and null otherwise.
 */
using System.Collections.Generic;

namespace FenriRo.ViewModels
{
	public class FilterCellViewModel : BaseViewModel
	{
		#region Backing Fields
		int _id;
		string _text;
		bool _isSelected;
		#endregion

		#region Bindable Properties
		public int Id
		{
			get { return _id; }
			set { SetField( ref _id, value ); }
		}

		public string Text
		{
			get { return _text; }
			set { SetField( ref _text, value ); }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			// Also passes ImageSource's name to SetField, since that property has no field and is
			// computed from IsSelected; its setter ignores writes.
			set { SetField( ref _isSelected, value, new List<string> { nameof( ImageSource ) } ); }
		}

		public string ImageSource
		{
			get { return IsSelected ? "checkmark" : null; }
			set { }
		}
		#endregion
	}
}
