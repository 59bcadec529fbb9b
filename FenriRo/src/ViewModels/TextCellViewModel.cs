/*
 * Provides a bindable text cell with text, detail and their colors, plus a generic variant that
 * carries an object of type T.
 */
using System;

using Xamarin.Forms;

namespace FenriRo.ViewModels
{
	public class TextCellViewModel : BaseViewModel
	{
		#region Backing Fields
		private string _id;
		private string _text;
		private string _detail;
		private Color _textColor;
		private Color _detailColor;
		#endregion

		#region Bindable Properties
		public virtual string Id
		{
			get { return _id; }
			set { SetField( ref _id, value ); }
		}

		public virtual string Text
		{
			get { return _text; }
			set { SetField( ref _text, value ); }
		}

		public virtual string Detail
		{
			get { return _detail; }
			set { SetField( ref _detail, value ); }
		}

		public virtual Color TextColor
		{
			get { return _textColor; }
			set { SetField( ref _textColor, value ); }
		}

		public virtual Color DetailColor
		{
			get { return _detailColor; }
			set { SetField( ref _detailColor, value ); }
		}
		#endregion
	}

	public class TextCellViewModel<T> : TextCellViewModel
	{
		#region Backing Fields
		private T _object;
		#endregion

		#region Bindable Properties
		public T Object
		{
			get { return _object; }
			protected set { SetField( ref _object, value ); }
		}
		#endregion

		/// <summary>
		/// Stores the object through the field, so construction raises no change event; later
		/// changes go through SetField in the protected setter.
		/// </summary>
		public TextCellViewModel( T obj )
		{
			_object = obj;
		}
	}
}
