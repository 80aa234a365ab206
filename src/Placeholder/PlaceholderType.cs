/*
 * Declares an empty class that has no members and is internal by default.
 */
namespace Placeholder
{
  class PlaceholderType
  {
  }
}
