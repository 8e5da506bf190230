/*
 * Defines the fixed set of delivery modes as three Ardalis SmartEnum instances, each with a name
 * and an integer value from 1 to 3 that FromValue maps back.
 */
using Ardalis.SmartEnum;

namespace SolsaLio.Model.Delivery;

public sealed class DeliveryMode : SmartEnum<DeliveryMode>
{
    public static readonly DeliveryMode SelfDelivery = new(nameof(SelfDelivery), 1);
    public static readonly DeliveryMode InternalDelivery = new(nameof(InternalDelivery), 2);
    public static readonly DeliveryMode ExternalDelivery = new(nameof(ExternalDelivery), 3);

    private DeliveryMode(string name, int value) : base(name, value)
    {
    }
}
