// The view models name these namespaces in using directives only; nothing in them is used.
namespace DalriVik.SimpleTapAddOns.Enums
{
}

namespace DalriVik.SimpleTapAddOns.Utilities
{
}
