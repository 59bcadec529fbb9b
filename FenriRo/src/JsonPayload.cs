/*
 * Describes a call result as an error flag, an exception text, a payload and a method version
 * number. There are two forms: one with an object payload and a generic one with a typed payload.
 */
using System;

namespace FenriRo
{
	public class JsonPayload
	{
		#region [ -- Constructors -- ]

		/// <summary>
		/// Starts with no error, an empty exception string and version 0. Payload is left at its
		/// default, which is null for reference types.
		/// </summary>
		public JsonPayload()
		{
			Exception = "";
			Errored = false;
			MethodVersion = 0;
		}

		#endregion [ -- Constructors -- ]

		#region [ -- Properties -- ]

		public bool Errored { get; set; }
		public string Exception { get; set; }
        public object Payload { get; set; }
		public int MethodVersion { get; set; }

		#endregion [ -- Properties -- ]
	}

	public class JsonPayload <T>
	{
		#region [ -- Constructors -- ]

		public JsonPayload()
		{
			Exception = "";
			Errored = false;
			MethodVersion = 0;
		}

		#endregion [ -- Constructors -- ]

		#region [ -- Properties -- ]

		public bool Errored { get; set; }
		public string Exception { get; set; }
        public T Payload { get; set; }
		public int MethodVersion { get; set; }

		#endregion [ -- Properties -- ]
	}
}
