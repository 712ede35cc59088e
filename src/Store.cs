/// <summary>
/// Store main categories, as the store table's main_category numbers them. EquipBox is category 1,
/// the real-money goods that the app store sells.
/// </summary>
public enum Store
{
    EquipBox = 1,
}
