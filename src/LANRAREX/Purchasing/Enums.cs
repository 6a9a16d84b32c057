/*
 * Enums for purchasing: product category, product identifier, and a product's ownership or
 * equipped status.
 */
namespace LANRAREX.Purchasing
{
    public enum ProductCategory
    {
        CAR,
        POWERUP
    }

    public enum ProductIdentifier
    {
        Credit
    }

    public enum ProductStatus
    {
        EQUIPPED,
        PURCHASED,
        UNPURCHASED
    }
}
