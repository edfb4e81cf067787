/*
 * Carries an error message that can travel as JSON. Setting Message marks the object dirty before
 * storing the value, and conversion goes through Serializer.
 */
using System;


namespace VALMEBEX.WebSync.Core
{
	public class Error : Serializable
	{
		private string _Message;

		public string Message
		{
			get { return _Message; }
			set
			{
				IsDirty = true;
				_Message = value;
			}
		}

		#region To/From JSON

		public string ToJson()
		{
			return ToJson(this);
		}

        public static string ToJson(Error error)
		{
			return Serializer.SerializeError(error);
		}

		public static Error FromJson(string errorJson)
		{
			return Serializer.DeserializeError(errorJson);
		}

		#endregion
	}
}
