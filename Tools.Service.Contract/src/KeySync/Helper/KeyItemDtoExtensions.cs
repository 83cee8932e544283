using Tools.Service.Contract.KeySync.Dtos;

namespace Tools.Service.Contract.KeySync.Helper
{
    public static class KeyItemDtoExtensions
    {
        /// <summary>
        /// A key item can be stored only under a serial number.
        /// </summary>
        public static bool IsValid(this KeyItemDto keyItem)
        {
            return keyItem != null && !string.IsNullOrWhiteSpace(keyItem.SerialNumber);
        }
    }
}
