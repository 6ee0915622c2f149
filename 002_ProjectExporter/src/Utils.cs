/*
 * Helper routines for a WPF tool. They blank out comments in source text while keeping every
 * character position, find keywords bounded by whitespace, list, copy, move and delete files and
 * folders, read and write the registry, keep a colon-separated user settings file and start
 * external processes. There are no fields, so all state lives in files, the registry or the
 * environment. Comment blanking pairs two ReplaceWith overloads: one overwrites a span of text
 * with spaces and the other tags the same span in a parallel int array, so the array must be at
 * least as long as the text. The settings methods read the whole file with LoadFile and write it
 * back with SaveFile using uniqueFile false, so the same file is rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


namespace ProjectExporter
{
    public class Utils
    {
        /// <summary>
        /// Splits on '\n' and tests a stripped copy of each line. If the copy starts with "//", the
        /// line becomes empty; otherwise the original line is kept. Every output line gets "\r\n",
        /// so the line count is kept and the result always ends with a line break. Example: "a\n
        /// // b" gives "a\r\n\r\n".
        /// </summary>
        public static string RemoveOneLineComments(string text)
        {
            if (text != null)
            {
                string result = "";
                string[] lines = text.Split('\n');
                string l = "";
                foreach (string line in lines)
                {
                    l = line;
                    // RemoveBlanks also drops quotes and backslashes, so only the first two
                    // characters left after stripping decide whether the line counts as a comment.
                    RemoveBlanks(ref l);
                    bool is_comment = (l.Length >= 2 && l.Substring(0, 2) == "//");
                    if (is_comment)
                    {
                        result = result + "\r\n";
                    }
                    else
                    {
                        result = result + line + "\r\n";
                    }
                }

                return result;
            }
            // Null input is returned as null rather than as an empty string.
            return text;
        }

        public static void RemoveMultiLineComments(ref string text, ref int[] data, int type, string start, string end, string ignore, bool multiline)
        {
            if (text != null)
            {
                string content = text;
                int index = 0;
                int index2 = 0;
                string comment;

                // Blanked tokens no longer occur in content, so the Contains checks end the loop
                // once no start or end token is left anywhere. The -1 checks end it when the
                // forward search from index runs out.
                while (content.Contains(start) && content.Contains(end) && index != -1 && index2 != -1)
                {
                    index = content.IndexOf(start, index);
                    if (index != -1) index2 = content.IndexOf(end, index + start.Length);
                    else index2 = -1;

                    if (index != -1 && index2 != -1 && index < index2)
                    {
                        comment = content.Substring(index, index2 - index);
                        // With multiline false, a pair that spans a '\n' is left in place. The
                        // scan still moves past it to its end token.
                        if (multiline || (!comment.Contains("\n")))
                        {
                            // index2 + end.Length blanks the end token too, while the data call
                            // below stops at index2.
                            ReplaceWith(ref content, index, index2 + end.Length, " ");
                            ReplaceWith(ref data, index, index2, type);
                        }                       
                    }

                    if (index2 != -1)
                    {
                        // The next search resumes at the end token's position, so text after a
                        // matched or skipped pair is still scanned.
                        index = index2;
                    }
                }
                text = content;
            }
        }
        



        /// <summary>
        /// A count of zero or less returns an empty string.
        /// </summary>
        public static string GetSpaces(int count)
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < count; i++)
            {
                result.Append(" ");
            }

            return result.ToString();
        }

        /// <summary>
        /// Repeats text count times. For example, GetText(3, "ab") returns "ababab".
        /// </summary>
        public static string GetText(int count, string text)
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < count; i++)
            {
                result.Append(text);
            }

            return result.ToString();
        }

        public static void ReplaceWith(ref string text, int index1, int index2, string with)
        {
            StringBuilder result = new StringBuilder();

            result.Append(text.Substring(0, index1));
            
            string comment = text.Substring(index1, index2 - index1);
            
            string[] lines = comment.Split('\n');
            
            for (int i = 0; i < lines.Length - 1; i++)
            {               
                result.Append(GetSpaces(lines[i].Length) + "\n");
            }
            
            // Split always returns at least one piece. The last piece has no newline after it, so
            // it gets spaces only.
            if (lines.Length != 0)
            {
                result.Append(GetSpaces(lines[lines.Length - 1].Length));
            }
            
            result.Append(text.Substring(index2, text.Length - index2));

            text = result.ToString();
        }


        /// <summary>
        /// Tags data[index1] through data[index2 - 1]. It throws if data is shorter than index2.
        /// </summary>
        public static void ReplaceWith(ref int[] data, int index1, int index2, int with)
        {
            for (int i = index1; i < index2; i++)
            {
                data[i] = with;
            }
        }

        /// <summary>
        /// Removes every occurrence of filter. The Contains test only skips the Replace call when
        /// there is nothing to remove.
        /// </summary>
        public static void Remove(ref string text, string filter)
        {
            if (text.Contains(filter))
            {
                text = text.Replace(filter, "");
            }
        }

        /// <summary>
        /// Strips spaces, tabs, carriage returns, backslashes and both kinds of quote. It only
        /// feeds the comment test in RemoveOneLineComments.
        /// </summary>
        public static void RemoveBlanks(ref string text)
        {
            Remove(ref text, " ");
            Remove(ref text, "\t");
            Remove(ref text, "\r");
            Remove(ref text, "\\");
            Remove(ref text, "\"");
            Remove(ref text, "'");
        }

        /// <summary>
        /// Walks backward from index and returns the first position holding target. Position 0 is
        /// returned even if it does not hold target, so 0 does not prove a match. An index outside
        /// the text, or null text, gives -1. Example: IndexBefore("ab\ncd", 4, '\n') returns 2.
        /// </summary>
        public static int IndexBefore(string text, int index, char target)
        {
            if (text != null)
            {
                for (; index >= 0 && index < text.Length; index--)
                {
                    if (text[index] == target || index == 0)
                    {
                        return index;
                    }
                }
            }

            return -1; // not found
        }
        /// <param name="index">index to start the search</param>
        public static int IndexOf(string text, string key, int index)
        {
            // Finds key from index, but accepts only matches that IsValidKey approves. After a
            // rejected match it moves one character on and searches again. Example: in "print
            // int", key "int" first matches at 2, but the 'r' before it rejects it. The next match
            // is at 6, with a space before it and the end of text after it, so 6 is returned.
            while (index != -1)
            {
                index = text.IndexOf(key, index);

                if (IsValidKey(text, key, index))
                {
                    return index;
                }

                // When IndexOf finds nothing, index stays -1 and the loop ends.
                if (index != -1) index++;
            }
            return -1; // not found
        }

        /// <summary>
        /// Returns true only when the characters on both sides of the key are space, tab, LF, CR or
        /// the edge of the text. Punctuation such as ';' or '(' makes the match invalid. It does
        /// not compare key with the text at index; callers pass a position where the key was
        /// already found.
        /// </summary>
        public static bool IsValidKey(string text, string key, int index)
        {
            if (text != null && text != "" && key != null && key != "" && index >= 0 && index < text.Length)
            {
                int i_left = index - 1;
                int i_right = index + key.Length;

                if (i_left < 0 || (text[i_left] == ' ' || text[i_left] == '\t' || text[i_left] == '\n' || text[i_left] == '\r'))
                {
                    if (i_right >= text.Length || (text[i_right] == ' ' || text[i_right] == '\t' || text[i_right] == '\n' || text[i_right] == '\r'))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the number of pieces after splitting on filter, which is one more than the
        /// number of occurrences. Example: "a,b,c" with ',' gives 3. If end - start is not
        /// positive, the whole text is used.
        /// </summary>
        public static int Count(string text, int start, int end, char filter)
        {
            int count = 0;
            string comment = text;
            if (end - start > 0) comment = text.Substring(start, end - start);
            string[] splits = comment.Split(filter);

            count = splits.Length;

            return count;
        }

        /// <summary>
        /// split is a regular expression, so characters such as '.', '|' or '(' in it must be
        /// escaped to be matched literally.
        /// </summary>
        public static string[] Split(string text, string split)
        {
            string[] variables_name = System.Text.RegularExpressions.Regex.Split(text, split);

            return variables_name;
        }

        /// <summary>
        /// Counts non-overlapping occurrences from the length lost by removing them. Example:
        /// "aaaa" with "aa" gives (4 - 0) / 2 = 2. An empty filter makes String.Replace throw
        /// ArgumentException.
        /// </summary>
        public static int Count(string text, int start, int end, string filter)
        {
            int count = 0;
            string comment = text;
            if (end - start > 0) comment = text.Substring(start, end - start);
            int length = comment.Length;
            comment = comment.Replace(filter, "");

            count = (length - comment.Length)/filter.Length;

            return count;
        }

        /// <summary>
        /// Returns the text before the first separator, with any '\r' removed. If the separator is
        /// absent, the text comes back unchanged, '\r' included.
        /// </summary>
        public static string GetFirstItem(string text, string separator)
        {
            if (text.Contains(separator))
            {
                int index = 0;
                index = text.IndexOf(separator);
                if (index != -1)
                {
                    return text.Substring(0, index).Replace("\r", "");                   
                }
            }
            return text;
        }

        /// <summary>
        /// Cuts at newline, then space, then colon, in that order. Example: "key:val rest\nline2"
        /// becomes "key:val rest", then "key:val", then "key".
        /// </summary>
        public static string GetFirstItem(string text)
        {
            text = GetFirstItem(text, "\n");
            text = GetFirstItem(text, " ");
            text = GetFirstItem(text, ":");
            return text;
        }

        /// <summary>
        /// This method obtain all the files in listView a dir (search recursively).
        /// </summary>
        /// <param name="sDir">The directory to look for</param>
        /// <param name="listView">The list view to put all the files</param>
        /// <param name="recursive">Do recursive search?, </param>
        /// <param name="strFilter">Example: *.obj;*kml </param>
        public static void SearchFilesInDir(string sDir, ref List<string> listView, string strFilter, bool recursive)
        {
            // Takes each ';'-separated pattern in turn. When recursive, it first descends into
            // every subdirectory with that single pattern, then adds this folder's matches, so
            // deeper files come before shallower ones. With several patterns, the whole tree is
            // walked once per pattern. Any exception (access denied, missing folder) is printed to
            // the console and ends this call, but entries already added stay in the list.
            try
            {
                // An empty filter means every file.
                if (strFilter == "") strFilter = "*.*";
                
                string[] filters = strFilter.Split(';');
                foreach (string filter in filters)
                {               // To look in subdirs
                    if (recursive)
                    {
                        foreach (string d in Directory.GetDirectories(sDir))
                        {
                            SearchFilesInDir(d, ref listView, filter, recursive);
                        }
                    }
                    
                    foreach (string f in Directory.GetFiles(sDir, @filter))
                    {
                        PopulateListView(listView, f);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Adds the given file to the list.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <param name="file">The file path to add.</param>
        public static void PopulateListView(List<string> listView, string file)
        {
            listView.Add(file);
        }

        /// <summary>
        /// The DirSearch overloads fill in an empty filter (every file) and recursive = true, and
        /// all end in the four-argument version.
        /// </summary>
        public static List<string> DirSearch(string sDir)
        {
            return DirSearch(sDir, "");
        }

        public static void DirSearch(string sDir, ref List<string> files)
        {
            DirSearch(sDir, ref files, "");
        }

        public static List<string> DirSearch(string sDir, string strFilter)
        {
            return DirSearch(sDir, strFilter, true);
        }

        public static List<string> DirSearch(string sDir, string strFilter, bool recursive)
        {
            List<string> files = new List<string>();
            DirSearch(sDir, ref files, strFilter, recursive);
            return files;
        }

        public static void DirSearch(string sDir, ref List<string> files, string strFilter)
        {
            DirSearch(sDir, ref files, strFilter, true);
        }

        /// <summary>
        /// A missing or empty folder name returns nothing, with no error. A non-recursive search,
        /// or a folder with no subfolders, lists files only. A recursive search of a folder that
        /// has subfolders goes to DirSearchRecursivly, which also adds each folder's own path to
        /// the list.
        /// </summary>
        public static void DirSearch(string sDir, ref List<string> files, string strFilter, bool recursive)
        {
            if (sDir != string.Empty && Directory.Exists(sDir))
            {
                if (Directory.GetDirectories(sDir).Length == 0 || !recursive)
                {
                    SearchFilesInDir(sDir, ref files, strFilter, recursive);
                }
                else
                {
                    DirSearchRecursivly(sDir, ref files, strFilter);
                }
            }
        }

        /// <summary>
        /// Adds the folder path (trailing backslash trimmed), then its matching files, then
        /// recurses into subfolders, giving a pre-order list. Example: root\ with x.txt and
        /// subfolder b holding y.txt gives root, root\x.txt, root\b, root\b\y.txt. There is no
        /// try/catch here, so IO and access errors reach the caller.
        /// </summary>
        public static void DirSearchRecursivly(string sDir, ref List<string> files, string strFilter)
        {
                if (strFilter == "") strFilter = "*.*";

                if (sDir.EndsWith("\\"))
                {
                    files.Add(sDir.Substring(0, sDir.Length - 1));
                }
                else
                {
                    files.Add(sDir);
                }

                string[] filters = strFilter.Split(';');
                foreach (string filter in filters)
                {
                    foreach (string f in Directory.GetFiles(sDir, @filter))
                    {
                        PopulateListView(files, f);
                    }
                }

                foreach (string d in Directory.GetDirectories(sDir))
                {
                    DirSearchRecursivly(d, ref files, strFilter);
                }
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled.
        /// </summary>
        public static string BrowseFolder()
        {
            string folderPath = "";
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Show the FolderBrowserDialog.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                folderPath = folderBrowserDialog.SelectedPath;
            }
            return folderPath;
        }

        /// <summary>
        /// Starts in initPath if that folder exists, otherwise in the folder of the running
        /// assembly. Returns an empty string unless the dialog returns OK.
        /// </summary>
        public static string BrowseFile(string initPath)
        {
            OpenFileOrFolderDialog dlg = new OpenFileOrFolderDialog();

            if (Directory.Exists(initPath))
            {
                dlg.Path = initPath;
            }
            else
            {
                string exeFilePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string exeDirPath = Path.GetDirectoryName(exeFilePath);

                dlg.Path = exeDirPath;
            }

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dlg.Path;
            }

            return "";
        }

        #region Register Set / Get
        /// <summary>
        /// Get RegistryKey value.
        /// 
        /// example:
        /// key = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
        /// name = "RemoteControl";
        /// </summary>
        public static string GetRegistryKey(string key, string name)
        {
            // Registry.GetValue expects a full key path beginning with a root name. A missing
            // value returns the "" default, and a missing key gives null, which also ends as "".
            // Any exception is swallowed and gives "".
            try
            {
                object value = Microsoft.Win32.Registry.GetValue(key, name, "");
                if (value != null)
                {
                    return value.ToString();
                }
            }
            catch (Exception)
            {
               
            }
            return "";
        }

        public static Dictionary<string, Dictionary<string, string>> GetRegistryKeys(string key, string parentNameFilter, string nameFilter)
        {
            Dictionary<string, Dictionary<string, string>> keys = new Dictionary<string, Dictionary<string, string>>();
            // Fills a new dictionary. Its keys are subkey paths ending in a backslash, and its
            // values map lowercased value names to value text.
            GetRegistryKeys(key, parentNameFilter, nameFilter, ref keys);
            return keys;
        }

        /// <summary>
        /// Walks subkeys of key under LocalMachine depth-first, recursing into a child before
        /// reading its values. Children whose path does not contain parentNameFilter
        /// (case-insensitive) are neither read nor descended into. Because the path includes key
        /// itself, once key contains the filter every descendant passes. Example: filter "foo" with
        /// key "SOFTWARE\Foo" visits the whole subtree.
        /// </summary>
        public static void GetRegistryKeys(string key, string parentNameFilter, string nameFilter, ref Dictionary<string, Dictionary<string, string>> keys)
        {
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false);
            string newKey = "";
            string newNameKey = "";
            if (registryKey != null)
            {
                string[] parent_names = registryKey.GetSubKeyNames();

                //Retrieving All Sub Key Names  
                foreach (string subKeyName in parent_names)
                {
                    newKey = key + "\\" + subKeyName + "\\";
                    // Collapses the double backslash produced when key already ends with one.
                    newKey = newKey.Replace("\\\\", "\\");

                    Microsoft.Win32.RegistryKey child_RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(newKey, false);
                    
                    if (child_RegKey != null)
                    {
                        if (parentNameFilter == "" || newKey.ToLower().Contains(parentNameFilter.ToLower()))
                        {
                            GetRegistryKeys(newKey, parentNameFilter, nameFilter, ref keys);
                            
                            string[] child_names = child_RegKey.GetValueNames();
                            foreach (string child_name in child_names)
                            {

                                string _result = child_RegKey.GetValue(child_name).ToString();

                                // nameFilter is matched against the full path plus the value name,
                                // so a filter that occurs in the key path accepts every value
                                // there.
                                newNameKey = newKey + "\\" + child_name + "\\";
                                newNameKey = newNameKey.Replace("\\\\", "\\");
                                if (nameFilter == "" || newNameKey.ToLower().Contains(nameFilter.ToLower()))
                                {
                                    if (!keys.ContainsKey(newKey))
                                    {
                                        keys.Add(newKey, new Dictionary<string, string>());
                                    }

                                    // Value names are lowercased, so names that differ only in
                                    // case share one entry, and the last one read wins.
                                    if (!keys[newKey].ContainsKey(child_name.ToLower()))
                                    {
                                        keys[newKey].Add(child_name.ToLower(), _result);
                                    }
                                    else
                                    {
                                        keys[newKey][child_name.ToLower()] = _result;
                                    }
                                }
                            }           
                        }
                        child_RegKey.Close();
                    }
                }
                registryKey.Close();
            }
        }
        /// <summary>
        /// Set a registry key value.
        /// 
        /// example:
        /// key = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
        /// name = "RemoteControl";
        /// </summary>
        public static void SetRegistryKey(string key, string name, string value)
        {
            // Writes value as a string through Registry.SetValue, which creates the key if needed.
            // A null value writes nothing, and exceptions are swallowed.
            try
            {
                object evalue = Microsoft.Win32.Registry.GetValue(key, name, value);
                if (value != null)
                {
                    Microsoft.Win32.Registry.SetValue(key, name, value);
                }
            }
            catch (Exception)
            {
               
            }
        }
        #endregion

        #region File Handling

        /// <summary>
        /// This function will open a save file dialog and return the user path selected!
        /// </summary>
        /// <returns></returns>
        public static string GetSaveFilePath()
        {
            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // An empty file name leaves the field blank. The method returns "" unless the user
            // confirms.
            dlg.FileName = "";

            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                return (dlg.FileName);
            }

            return "";
        }

        /// <summary>
        /// Defaults to uniqueFile = true, so an existing file is never overwritten; a numbered name
        /// is used instead.
        /// </summary>
        public static void SaveFile(string filePath, string text)
        {
            SaveFile(filePath, text, true);
        }

        /// <summary>
        /// With uniqueFile, the name and extension are split and GetUniqueName picks a free path.
        /// Example: if out\report.txt exists, the text goes to out\report_1.txt. Missing folders
        /// are created and the file is then written from scratch. An empty path writes nothing, and
        /// write errors are swallowed.
        /// </summary>
        public static void SaveFile(string filePath, string text, bool uniqueFile)
        {
            StringBuilder file_text = new StringBuilder();
            file_text.Append(text);

            if (filePath != "")
            {
                if (uniqueFile)
                {
                    string target_path = Path.GetDirectoryName(filePath);
                    string target_filename = Path.GetFileName(filePath);
                    int index_dot = 0;//last dot

                    // Only the part after the last dot is cut off, so "a.b.txt" gives the name
                    // "a.b" with extension "txt".
                    if (target_filename.Contains('.'))
                    {
                        index_dot = target_filename.LastIndexOf('.');
                        if (index_dot != -1)
                        {
                            target_filename = target_filename.Substring(0, index_dot);
                        }
                    }                  

                    string target_file_exten = Path.GetExtension(filePath);
                    target_file_exten = target_file_exten.Replace(".", "");

                    filePath = Utils.GetUniqueName(target_path, target_filename, target_file_exten);
                }

                try
                {
                    string folder_path = Path.GetDirectoryName(filePath);
                    // GetDirectoryName returns "" for a bare file name, which then goes to the
                    // current directory with no folder created.
                    if (folder_path != "" && !Directory.Exists(folder_path))
                    {
                        Directory.CreateDirectory(folder_path);
                    }

                    using (StreamWriter outfile = new StreamWriter(filePath, false))
                    {
                        outfile.Write(file_text.ToString());
                    }                
                }
                catch (Exception)
                {
                
                }
            }
        }

        /// <summary>
        /// Tries name.ext, then name_1.ext, name_2.ext and so on until File.Exists is false. An
        /// empty extension adds no dot. Only files are checked, not folders of the same name.
        /// </summary>
        public static string GetUniqueName(string folderPath, string fileName, string extension)
        {
            string file_extension = extension;
            if (file_extension != "") file_extension = "." + file_extension;

            string filePath = Path.Combine(folderPath, fileName + file_extension);
            int i = 1;
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(folderPath, fileName + "_" + i.ToString() + file_extension);
                i++;
            }
            return filePath;
        }

        public static string LoadFile(string filePath)
        {
            string all_text = "";
            
            try
            {
                // true lets StreamReader pick the encoding from a byte order mark. Any failure, a
                // missing file included, returns "", the same as an empty file.
                using (StreamReader inFile = new StreamReader(filePath, true))
                {
                    all_text = inFile.ReadToEnd();
                }
            }
            catch (Exception)
            {
                
            }
            return all_text;
        }
        #endregion

        #region System Handling methods

        /// <summary>
        /// Depth-first search under LocalMachine for a value named search, compared with exact,
        /// case-sensitive equality. The caller must pass result as ""; a non-empty result skips the
        /// search, and the first non-empty match stops every level of the recursion.
        /// </summary>
        public static void SearchInRegistry(string name, string search, ref string result)
        {           
            if (result == "")
            {
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(name);
               
                string[] subKeyNames = registryKey.GetSubKeyNames();

                Microsoft.Win32.RegistryKey subKey;
                foreach (string subKeyName in subKeyNames)
                {
                    subKey = registryKey.OpenSubKey(subKeyName);
                    if (subKey != null)
                    {
                        string[] valueNames = subKey.GetValueNames();
                        foreach (string valuesName in valueNames)
                        {
                            if (valuesName == search)
                            {
                                try
                                {
                                    result = Convert.ToString(subKey.GetValue(search));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        subKey.Close();
                    }

                    if (result == "")
                    {
                        // Recurses by full path from LocalMachine, so the subkey is reopened at
                        // the next level.
                        SearchInRegistry(name + "\\" + subKeyName, search, ref result);
                    }
                    if (result != "")
                    {
                        break;
                    }
                }
                registryKey.Close();
            }
        }

        /// <summary>
        /// Starts the executable bc with both paths quoted, so paths with spaces stay single
        /// arguments. Nothing happens unless all three files exist, and the call does not wait for
        /// the program to exit.
        /// </summary>
        public static void CompareFiles(string bc, string path1, string path2)
        {
            if (File.Exists(bc))
            {
                if (File.Exists(path1))
                {
                    if (File.Exists(path2))
                    {
                        string arguments = " \"" + path1 + "\" \"" + path2 + "\"";

                        // Open a new Process for File
                        System.Diagnostics.Process p2 = new System.Diagnostics.Process();
                        // Disable raising events to improve execution time
                        p2.EnableRaisingEvents = false;

                        // Start the process
                        System.Diagnostics.Process.Start(bc, arguments);

                        // Close the process object
                        p2.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Checks this key's value names first (exact match), then its subkeys depth-first, and
        /// returns the first match. The using block closes the key on every return. An empty string
        /// means not found.
        /// </summary>
        public static string GetRegistryValue(string keyName, string filterName)
        {
            using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName))
            if (registryKey != null)
            {
                string[] names = registryKey.GetValueNames();
                foreach (string name in names)
                {
                    if (filterName == name)
                    {
                        return registryKey.GetValue(name).ToString();
                    }
                }

                string[] subnames = registryKey.GetSubKeyNames();
                string result = "";
                foreach (string subname in subnames)
                {
                    result = Utils.GetRegistryValue(keyName + "\\" + subname, filterName);
                    if (result != "")
                    {
                        return result; 
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// The loop runs to position 0 and keeps overwriting index1, so it ends at the first 'v' or
        /// 'V' in the path, not the last. Example: "tools\v10\" gives index2 = 9 and index1 = 6, so
        /// the suffix is "v10". A path like "dev\v2" stops at the 'v' in "dev". With no 'v', the
        /// whole path is used. An empty path throws.
        /// </summary>
        public static string GetLastPathString(string path)
        {

            int index1 = 0;
            int index2 = path.Length;
            if (path[path.Length - 1] == '\\')
            {
                index2--;
            }

            for (int i = index2 - 1; i >= 0; i--)
            {
                char letter = path[i];
                if (letter.ToString().ToLower() == "v")
                {
                    index1 = i;
                }
            }
            return "Galmevan CodeWarrior " + path.Substring(index1, index2 - index1);
        }

        /// <summary>
        /// Returns the last path segment, ignoring one trailing backslash. Example: "a\b\c\" gives
        /// index2 = 5 and index1 = 3, so the result is "c". Only '\' counts as a separator, and a
        /// path without one is returned whole.
        /// </summary>
        public static string GetLastDirectory(string path)
        {
            int index1 = -1;
            int index2 = path.Length;
            if (path[path.Length - 1] == '\\')
            {
                index2--;
            }

            for (int i = index2 - 1; i >= 0; i--)
            {
                char letter = path[i];

                if (letter == '\\')
                {
                    index1 = i; break;
                }
            }
            return path.Substring(index1 + 1, index2 - index1 - 1);
        }

        /// <summary>
        /// Open windows explore in the specified folder.
        /// </summary>
        public static void OpenFolder(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                // Quoting keeps folder names with spaces as one target for the shell's default
                // handler.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = "\"" + folderPath + "\"",
                    Arguments = ""
                });
            }
        }

        /// <summary>
        /// Execute the given file path (load it in default app of OS).
        /// </summary>
        public static void OpenFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                // Starts the file with its associated default program. Nothing happens if the file
                // does not exist.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = "\"" + filePath + "\"",
                    Arguments = ""
                });
            }
        }

        /// <summary>
        /// Open windows explore in the specified folder.
        /// </summary>
        public static void OpenExplore(string filePath)
        {
            if (File.Exists(filePath) || Directory.Exists(filePath))
            {
                // "/select," makes Explorer open the parent folder with the item highlighted.
                string args = "/select, " + filePath;
                System.Diagnostics.Process.Start("explorer.exe", args);
            }
        }

        /// <summary>
        /// load a boolean from string,  if equals to "false" or "False" will return false otherwise true
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool GetBool(string value)
        {
            // Only a case-insensitive "false" gives false. Null, "", "0" and "no" all give true.
            if (value != null && value != "")
            {
                if (value.ToLower() == "false")
                {
                    return false;
                }
            }
            // if it is empty it is true
            return true;
        }
        /// <summary>
        /// load a int from string, 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetInt(string value)
        {
            if (value != null && value != "")
            {
                int _value = 0;
                // A failed parse leaves _value at 0, so "12abc" and "" both give 0.
                Int32.TryParse(value, out _value);
                return _value;
            }
            return 0;
        }


        /// <summary>
        /// give a full path it will return the relative path to the given folder
        /// </summary>
        public static string GetRelativePath(string filespec, string folder)
        {
            try
            {
                // The Uri route needs absolute paths. Example: file "C:\p\src\a.cs" with folder
                // "C:\p" gives "src\a.cs", and UnescapeDataString turns %20 back into spaces.
                Uri pathUri = new Uri(filespec);
                // Folders must end in a slash 
                if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // Without the trailing separator, MakeRelativeUri would treat the folder's
                    // last segment as a file and step one level too high.
                    folder += Path.DirectorySeparatorChar;

                }
                Uri folderUri = new Uri(folder);
                string relativePath = Uri.UnescapeDataString(folderUri.MakeRelativeUri(pathUri).ToString().Replace('/', Path.DirectorySeparatorChar));

                return relativePath;
            }
            catch (Exception)
            {

            }
            try
            {
                // Reached when the Uri form fails, for example for a relative filespec. This
                // branch returns an absolute path built from folder, not a relative one.
                string relativePath = Path.Combine(folder, filespec);
                relativePath = Path.GetFullPath(relativePath);
                return relativePath;
            }
            catch (Exception)
            {

            }

            // Last resort: plain concatenation, with doubled backslashes collapsed once.
            return (folder + "\\" + filespec).Replace("\\\\", "\\");
        }

        /// <summary>
        /// A plain text replace, not a regular expression. The file is rewritten in place because
        /// uniqueFile is false.
        /// </summary>
        public void ReplaceInFile(string filePath, string find, string replace)
        {
            // An instance method, so it needs a Utils object. Every occurrence of find is replaced
            // with ordinal, case-sensitive matching, and an empty find makes Replace throw.
            if (File.Exists(filePath))
            {
                string file_text = Utils.LoadFile(filePath);
                if (file_text != null)
                {
                    file_text = file_text.Replace(find, replace);
                    Utils.SaveFile(filePath, file_text, false);
                }
            }
        }

        /// <summary>
        /// Copy a file to the desire location. 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <param name="overrideFiles"></param>
        public static void CopyFile(string source, string dest, bool overrideFiles)
        {
            if (File.Exists(source))
            {
                // The parent folder of dest is created if needed. CreateDirectory does nothing to
                // a folder that already exists.
                string path = Directory.GetParent(dest).FullName;
                if (!Directory.Exists(path) || overrideFiles)
                {
                    Directory.CreateDirectory(path);
                }

                
                try
                {
                    // With overrideFiles false, an existing destination file is left alone. Copy
                    // errors are swallowed.
                    if (!File.Exists(dest) || overrideFiles)
                    {                    
                        FileInfo fi = new FileInfo(source);
                        fi.CopyTo(dest, overrideFiles);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// copy a folder and all its subfolders and all the files contained in them.
        /// </summary>
        /// <param name="sourcePathFolder"></param>
        /// <param name="destPath"></param>
        /// <param name="overrideFiles"></param>
        public static void CopyFolder(string sourcePathFolder, string destPath, bool overrideFiles)
        {
            // The CopyFolder overloads default to no name filter and no exclusion list.
            CopyFolder(sourcePathFolder, destPath, overrideFiles, "", null);
        }

        public static void CopyFolder(string sourcePathFolder, string destPath, bool overrideFiles, string filter)
        {
            CopyFolder(sourcePathFolder, destPath, overrideFiles, filter, null);
        }

        public static void CopyFolder(string sourcePathFolder, string destPath, bool overrideFiles, List<string> filterFiles)
        {
            CopyFolder(sourcePathFolder, destPath, overrideFiles, "", filterFiles);
        }

        public static void CopyFolder(string sourcePathFolder, string destPath, bool overrideFiles, string filter, List<string> filterFiles)
        {
            if (Directory.Exists(sourcePathFolder))
            {
                // An existing destination with overrideFiles false is skipped entirely; nothing is
                // copied into it.
                if (!Directory.Exists(destPath) || overrideFiles)
                {
                    Directory.CreateDirectory(destPath);
                    DirectoryInfo diSource = new DirectoryInfo(sourcePathFolder);
                    DirectoryInfo diTarget = new DirectoryInfo(destPath);

                    CopyAll(diSource, diTarget, filter, filterFiles);
                }
            }
        }

        /// <summary>
        /// filter is a case-insensitive substring test on the file's full path, so folder names
        /// count too. Example: ".cs" also matches "x.csproj". filterFiles excludes paths by exact
        /// match against the lowercased full path, so its entries must be lowercase full paths.
        /// Files are always overwritten at the target, and every subfolder is created even if no
        /// file in it passes.
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target, string filter, List<string> filterFiles)
        {
            if (filter == null) filter = "";

            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                if ((filter != "" && fi.FullName.ToLower().Contains(filter.ToLower())) || filter == "")
                {
                    if (filterFiles == null)
                    {
                        fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
                    }
                    else if (!filterFiles.Contains(fi.FullName.ToLower()))
                    {
                        fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
                    }
                }
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir, filter, filterFiles);
            }
        }

       /// <summary>
        /// Move all files from source folder to dest folder.
       /// </summary>
       /// <param name="sourcePathFolder"></param>
       /// <param name="destPath"></param>
        public static void MoveFiles(string sourcePathFolder, string destPath)
        {
            // Moves only the top-level files; subfolders and their contents stay in the source.
            if (Directory.Exists(sourcePathFolder))
            {
                if (!Directory.Exists(destPath))
                {
                    Directory.CreateDirectory(destPath);
                }
                DirectoryInfo diSource = new DirectoryInfo(sourcePathFolder);
                DirectoryInfo diTarget = new DirectoryInfo(destPath);

                MoveFiles(diSource, diTarget);
            }
        }

        public static void MoveFiles(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            string file_name = "";

            // Move each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                    file_name = Path.GetFileName(fi.FullName);
                    // FileInfo.MoveTo throws when a file with that name already exists at the
                    // target. There is no catch, so the exception ends the loop and reaches the
                    // caller.
                    fi.MoveTo(Path.Combine(target.FullName, file_name));                               
            }
        }

        /// <summary>
        /// Moves a file at the specified source file path into the specified destination file path. If the specified destination file path does not exists it create the necessary directories.
        /// </summary>
        /// <param name="source_file_path"></param>
        /// <param name="dest_file_path"></param>
        public static void MoveFile(string source_file_path, string dest_file_path)
        {
            // Creates the destination folder, deletes any existing destination file, then moves
            // the source there. A missing source makes MoveTo throw to the caller.
            if (File.Exists(source_file_path))
            {
                string directoryPath = Path.GetDirectoryName(dest_file_path);

                //it it does not exist create directoryPath
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
            }
            FileInfo fi = new FileInfo(source_file_path);

            if (File.Exists(dest_file_path) && File.Exists(source_file_path))
            {
                FileInfo fi2 = new FileInfo(dest_file_path);
                fi2.Delete();
            }
            // Path.Combine with an empty second part returns dest_file_path unchanged.
            fi.MoveTo(Path.Combine(dest_file_path, ""));
        }
        #endregion
        #region User Settings

        /// <summary>
        /// Sets the variable for the user, so that it lasts after the program ends.
        /// </summary>
        public static void SetEnvVar(string name, string value)
        {
            try
            {
                // The User target stores the variable for future processes. The current process's
                // own environment block is not changed by this call. Failures go to AppendLog.
                Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.User);
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                AppendLog(error);
            }
        }

        public static string GetUserSettingPath()
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string moduleName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            string file_name = "settings.log";

            // The path is the roaming application data folder, a fixed vendor folder, the assembly
            // name and settings.log.
            appPath = Path.Combine(appPath, @"Galmevan\" + moduleName + "\\" + file_name);
            
            return appPath;
        }

        public static void SetUserSetting(string value)
        {
            // An empty name stores value as a bare line when no matching entry is found.
            SetUserSetting(GetUserSettingPath(), "", value);
        }

        // Example:
        // name = "Iworkspace"
        // value = "c:\Workspace"
        public static void SetUserSetting(string name, string value)
        {
            // Writes the entry twice, once plain and once with MainWindow.ProtocolName and "_" in
            // front, so GetUserSetting can find either form. Each write rereads and rewrites the
            // file.
            SetUserSetting(GetUserSettingPath(), name, value);

            name = MainWindow.ProtocolName + "_" + name;
            
            SetUserSetting(GetUserSettingPath(), name, value); 
        }

        /// <summary>
        /// The file holds "name:value" lines, and a value may contain colons because only the first
        /// colon splits. An existing entry is replaced in place, and blank lines are dropped in
        /// that rewrite. If no entry matches, "name:value" is added after a "\n" to the original
        /// text. Example: "a:1\nb:2" with b = 3 becomes "a:1\r\nb:3\r\n". If the stored value is
        /// already equal, no write happens.
        /// </summary>
        public static void SetUserSetting(string user_path, string name, string value)
        {
            if (!File.Exists(user_path))
            {
                // Creates the file and its folders first, so LoadFile below reads "" rather than
                // failing.
                Utils.SaveFile(user_path, "");
            }

            string file_text = Utils.LoadFile(user_path);

            StringBuilder new_file_text = new StringBuilder();
            bool found = false;
            bool same = false; // Optimization: do not rewrite the file when it already holds the same value


            foreach (string fileLine in file_text.Split('\n'))
            {
                string line = fileLine.Replace("\r", "");
                if (line != "")
                {
                    // A line holding only ":" is kept but never matched as an entry.
                    if (line.Contains(":") && line != ":")                
                    {
                        int index = line.IndexOf(":");
                        string nameLine = line.Substring(0, index);
                        string valueLine = line.Substring(index + 1);
                        if (nameLine == name)
                        {
                            if (valueLine == value)// optimization same previous same value!
                            {
                                same = true;
                            }
                            new_file_text.AppendLine(name + ":" + value);
                            found = true;
                        }
                        else 
                        {
                            new_file_text.AppendLine(line);
                        }
                    }
                    else
                    {
                        new_file_text.AppendLine(line);
                        // A bare line equal to name counts as found, so no "name:value" line is
                        // added for it.
                        if (line == name)
                        {
                            found = true;
                        }
                    }
                }
            }

            if (!found)
            {
                if (file_text != "")
                {
                    file_text += "\n";
                } 
                if (name != null && name != "")
                {
                    file_text += name + ":" + value;
                }
                else
                {
                    file_text += value;
                }
                Utils.SaveFile(user_path, file_text, false);
            }
            else if(!same)
            {
                Utils.SaveFile(user_path, new_file_text.ToString(), false);
            }
        }

        /// <summary>
        /// Tries the plain name first, then the name with the ProtocolName prefix. Returns "" when
        /// neither is present.
        /// </summary>
        public static string GetUserSetting(string name)
        {
            String user_path = GetUserSettingPath();
            string result = GetUserSetting(user_path, name);

            if (result == "" || result == null)
            {
                name = MainWindow.ProtocolName + "_" + name;
                result = GetUserSetting(user_path, name);
            }

            return result;
          
        }

        /// <summary>
        /// Returns everything after the first colon of the first line whose text before that colon
        /// equals name. Example: "root:C:\work" splits into "root", "C" and "\work", but the value
        /// returned is "C:\work". A missing file gives "".
        /// </summary>
        public static string GetUserSetting(string user_path, string name)
        {
            if (File.Exists(user_path))
            {
                string file_text = Utils.LoadFile(user_path);

                foreach (string fileLine in file_text.Split('\n'))
                {
                    string line = fileLine.Replace("\r", "");
                    if (line != "" && line.Contains(":") && line != ":")                
                    {
                        string[] line_sp = line.Split(':');

                        if (line_sp.Length >= 2 && line_sp[0] == name)
                        {
                            int index = line.IndexOf(":");
                            string value = line.Substring(index + 1);
                            return value;
                        }
                    }
                }
            }
            return "";
        }
       
        #endregion

        #region General Use

        internal static void AppendLog(string text)
        {
            // Logging runs only when MainWindow.SaveLogFile is set. The log sits next to the
            // running assembly with ".log" added, and each entry is headed by the long date and
            // time.
            if (MainWindow.SaveLogFile)
            {
                string file_path = System.Reflection.Assembly.GetExecutingAssembly().Location + ".log";
                text = Environment.NewLine + DateTime.Now.ToLongDateString() + ", " + DateTime.Now.ToLongTimeString() + Environment.NewLine + text + Environment.NewLine;
                AppendToFile(file_path, text);
            }
        }

        private static void AppendToFile(string file_path, string text)
        {
            try
            {
                // Append errors are swallowed so that logging never interrupts the caller.
                System.IO.File.AppendAllText(file_path, text);
            }
            catch (Exception)
            {
            }
        }

        public static string Replace(string text, string find, string replace)
        {
            // Backslashes become '\n' in text, pattern and replacement before a case-insensitive
            // regex replace, then '\n' goes back to '\'. A backslash in find therefore matches a
            // literal backslash and cannot act as a regex escape. Any real newline in text also
            // ends up as a backslash.
            text = text.Replace(@"\", "\n");
            find = find.Replace(@"\", "\n");
            replace = replace.Replace(@"\", "\n");
            string result = System.Text.RegularExpressions.Regex.Replace(text,
                                   find, replace, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            result = result.Replace("\n", @"\");

            return result;
        }

        #endregion

        public static void DeleteFiles(List<string> files)
        {
            if (files != null)
            {
                // One try covers the whole loop, so the first failure stops the rest of the
                // deletions.
                try
                {
                    foreach (string filename in files)
                    {
                        FileInfo file = new FileInfo(filename);

                        file.Delete();
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        public static void DeleteFolders(List<string> folders)
        {
            if (folders != null)
            {
                try
                {
                    // Each folder is emptied with DeleteFolder and then removed. As with
                    // DeleteFiles, the first error skips the remaining folders.
                    foreach (string filename in folders)
                    {
                        DirectoryInfo directory = new DirectoryInfo(filename);

                        DeleteFolder(directory);

                        directory.Delete();
                    }
                }
                catch (Exception)
                {
                
                }
            }
        }

        /// <summary>
        /// Deletes every file, then every subfolder recursively, and leaves the folder itself in
        /// place. Read-only files make Delete throw.
        /// </summary>
        public static void DeleteFolder(DirectoryInfo directory)
        {        
            
            //Delete all files from the Directory
            foreach (FileInfo file in directory.GetFiles()) 
            {
                file.Delete(); 
            } 
            //Delete all child Directories 
            foreach (DirectoryInfo subDirectory in directory.GetDirectories()) 
            { 
                subDirectory.Delete(true); 
            }
        }
    }
}
