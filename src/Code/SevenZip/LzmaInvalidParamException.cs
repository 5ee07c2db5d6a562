/*
 * ApplicationException whose parameterless constructor fixes the message to "Invalid Parameter".
 */
using System;

namespace SevenZip
{
	class InvalidParamException : System.ApplicationException
	{
		public InvalidParamException() : base("Invalid Parameter") { }
	}
}
