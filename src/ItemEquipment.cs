using LoE.Data;

/// <summary>An item that can be worn (an Item with WearableSlots); StaticData makes wearable items of this type.</summary>
public class ItemEquipment : Item
{
}
