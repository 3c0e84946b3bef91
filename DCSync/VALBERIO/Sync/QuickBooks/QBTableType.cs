/*
 * Kinds of QuickBooks tables, with Unknown as the zero default.
 */
namespace VALBERIO.Sync.QuickBooks;

public enum QBTableType
{
	Unknown,
	ItemInventory,
	InventorySite
}
