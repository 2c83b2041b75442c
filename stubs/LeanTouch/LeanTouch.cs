// Stand-in for the Lean Touch plug-in: TableChestView names its namespace and uses none of its types.
namespace Lean.Touch
{
}
