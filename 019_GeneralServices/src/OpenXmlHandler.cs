using System.Windows;

namespace GeneralServices
{
	/// <summary>
	/// Holds no state or behaviour; only the constructor is defined.
	/// </summary>
	public class OpenXmlHandler
	{

		public OpenXmlHandler()
		{
		}
	}
}
