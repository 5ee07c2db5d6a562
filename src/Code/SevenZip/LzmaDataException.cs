/*
 * ApplicationException whose parameterless constructor fixes the message to "Data Error".
 */
using System;

namespace SevenZip
{
	class DataErrorException : System.ApplicationException
	{
		public DataErrorException() : base("Data Error") { }
	}
}
