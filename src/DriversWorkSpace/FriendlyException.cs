using System;

namespace ZALTANO.DriversWorkSpace
{
	/// <summary>
	/// Исключение с понятным пользователю текстом, оборачивающее исходное исключение.
	/// </summary>
	public class FriendlyException : Exception
	{
		public FriendlyException(string text, Exception innerException)
			: base(text, innerException)
		{
		}
	}
}
