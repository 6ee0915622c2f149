/*
 * Lists the tree node kinds: none, string, value or path.
 */
namespace ProjectExporter
{
    public enum TreeNodeExType { None, String, Value, Path };
}
