/*
 * Pairs a ConnectionData with a boot-mode flag, setting its Name to a boot-mode label when the
 * flag is set, and renders it for lists through ProductsContainer.
 */
using SyvaZo.Services;

namespace GeneralServices
{
	public class ConnectionDataWrapper
	{
		public ConnectionData Data { get; }
		public bool IsInBoot { get; }

		public ConnectionDataWrapper(ConnectionData connectionData, bool isInBoot = false)
		{
			if(isInBoot)
			{
				connectionData.Name = "Controller in BOOT mode";
			}
			Data = connectionData;
			IsInBoot = isInBoot;
		}

		public override string ToString()
		{
			return ProductsContainer.Instance.ConnectionDataToListString(Data);
		}
	}
}
