using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ProjectExporter
{
    /// <summary>
    /// One element of an IAR project or workspace file, with its child elements in document
    /// order. Value is the element's own text as written in the file; NewValue, once set, is the
    /// text that replaces it in the cloned files.
    /// </summary>
    public class TreeNodeEx
    {
        private const string PROJ_DIR = "$PROJ_DIR$";

        public string Value;
        public string NewValue;
        public bool SecondWave;
        public TreeNodeExType Type;
        public List<TreeNodeEx> Children = new List<TreeNodeEx>();

        public TreeNodeEx(string value)
        {
            Value = value;
            double number;
            if (value == null)
                Type = TreeNodeExType.None;
            else if (value.Contains("\\") || value.Contains("/") || value.StartsWith("$"))
                Type = TreeNodeExType.Path;
            else if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                Type = TreeNodeExType.Value;
            else
                Type = TreeNodeExType.String;
        }

        /// <summary>
        /// Sets NewValue on every node whose Value equals oldValue, ignoring case and slash
        /// direction. Returns true when any node matched.
        /// </summary>
        public bool Replace(string oldValue, string newValue)
        {
            bool replaced = false;
            oldValue = oldValue.Replace('/', '\\');
            foreach (TreeNodeEx node in GetAllNodes(false))
            {
                if (node.Value != null && String.Equals(node.Value.Replace('/', '\\'), oldValue, StringComparison.OrdinalIgnoreCase))
                {
                    node.NewValue = newValue;
                    replaced = true;
                }
            }
            return replaced;
        }

        /// <summary>
        /// Re-points the $PROJ_DIR$ paths that no copy re-pointed. A target beside the project
        /// whose copy exists under destPath keeps its value; a target under sourcePath becomes
        /// relative to the $_selectPcVersion_$ variable, any other target its absolute path.
        /// </summary>
        public void CloneOnlyEwpProject(string sourcePath, string sourceEwpPathDir, string destPath, string selectPcVersion, bool overrideFiles)
        {
            string ewpDir = Path.GetFullPath(sourceEwpPathDir);
            string root = Path.GetFullPath(sourcePath);
            foreach (TreeNodeEx node in GetAllNodes(false))
            {
                if (node.Type != TreeNodeExType.Path || node.NewValue != null || !node.Value.StartsWith(PROJ_DIR, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // IAR writes backslashes; they are resolved with the machine's separator.
                string relative = node.Value.Substring(PROJ_DIR.Length).Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
                string target = Path.GetFullPath(ewpDir + Path.DirectorySeparatorChar + relative);

                if (IsInside(target, ewpDir))
                {
                    string copy = Path.Combine(destPath, Utils.GetRelativePath(target, ewpDir));
                    if (File.Exists(copy) || Directory.Exists(copy))
                    {
                        continue;
                    }
                }

                if (IsInside(target, root))
                    node.NewValue = "$_" + selectPcVersion + "_$\\" + Utils.GetRelativePath(target, root).Replace(Path.DirectorySeparatorChar, '\\');
                else
                    node.NewValue = target;
                node.SecondWave = true;
            }
        }

        private static bool IsInside(string path, string folder)
        {
            folder = folder.TrimEnd(Path.DirectorySeparatorChar);
            return path.Equals(folder, StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This node and all below it, depth-first in document order; with changedOnly, only the
        /// nodes whose NewValue is set.
        /// </summary>
        public List<TreeNodeEx> GetAllNodes(bool changedOnly)
        {
            List<TreeNodeEx> nodes = new List<TreeNodeEx>();
            if (!changedOnly || NewValue != null)
            {
                nodes.Add(this);
            }
            foreach (TreeNodeEx child in Children)
            {
                nodes.AddRange(child.GetAllNodes(changedOnly));
            }
            return nodes;
        }

        public bool ContainsValue(string text)
        {
            return GetAllNodes(false).Exists(node => node.Value != null && node.Value.ToLower().Contains(text.ToLower()));
        }
    }
}
