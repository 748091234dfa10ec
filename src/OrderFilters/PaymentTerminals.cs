// OrderFilters2 imports this namespace but uses no type from it.
namespace PaymentTerminals
{
}
