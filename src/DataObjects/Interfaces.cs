/*
 * Declares the shape shared by product component rows: product, component and quantity.
 */
using System;

namespace Mellelix.DataObjects.Interfaces
{
    public interface IDOProductComponent
    {
        int ProductID { get; set; }
        int ComponentID { get; set; }
        double Quantity { get; set; }
    }
}
