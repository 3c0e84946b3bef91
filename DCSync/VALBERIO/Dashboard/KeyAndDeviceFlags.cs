/*
 * Key values follow Windows virtual-key numbering, so Up, Right and Down count on from Left as 38,
 * 39 and 40.
 */
namespace VALBERIO.Dashboard
{
    public enum Key { Back = 8, Enter = 13, Escape = 27, Left = 37, Up, Right, Down, F7 = 118 }
    public enum DeviceFlags { None = 0x00, Animation = 0x01, HasWireless = 0x02, HasDCUplinkLicense = 0x08 }
}
