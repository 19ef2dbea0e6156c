/*
 * Watches one file for last-write changes and passes its new text to a callback. CreateListener
 * builds an instance and hands no reference back to the caller. FileChanged waits briefly, then
 * reads the whole file through ReadNewFile and passes the text on, if a callback was given.
 */
using System;
using System.IO;
using System.Threading;

namespace Ant.SOA.Core.Utility
{
    /// <summary>
    /// 用于监听文件变化
    /// </summary>
    public class FileListener
    {
        private FileSystemWatcher _watcher;

        private Action<string> _changedAction;
        public static void CreateListener(FileInfo file, Action<string> changedAction)
        {
          new FileListener(file,changedAction);
        }

        private FileListener(FileInfo file, Action<string> changedAction)
        {
            // A file in the current directory with no directory part can still give a
            // DirectoryName. A null FileInfo cannot, so it is rejected here.
            if(file == null) throw new ArgumentNullException("file","FileInfo不能为null");
            Watcher = new FileSystemWatcher();
            
            Watcher.Path = file.DirectoryName;
            Watcher.Filter = file.Name;
            // Only last-write changes raise events. Renames or attribute changes alone do not.
            Watcher.NotifyFilter = NotifyFilters.LastWrite;
            Watcher.EnableRaisingEvents = true; //开启监控
            Watcher.Changed += FileChanged;
            ChangedAction = changedAction;

        }
        private FileSystemWatcher Watcher
        {
            get { return _watcher; }
            set { _watcher = value; }
        }

        private Action<string> ChangedAction
        {
            get { return _changedAction; }
            set { _changedAction = value; }
        }
        void FileChanged(object sender, FileSystemEventArgs e)
        {
            // Waits 500 ms so the writer can finish before the file is read. This blocks the
            // watcher's event thread, and every Changed event still does its own read and
            // callback.
            Thread.Sleep(500);
           
            if (ChangedAction!=null)ChangedAction(ReadNewFile(e.FullPath));
            
        }

        /// <summary>
        /// 获取文件内容，Dispose掉文件流对象
        /// </summary>
        private string ReadNewFile(string path)
        {
            // Any failure to open or read is swallowed, and the callback gets "". So an empty file
            // and a failed read look the same.
            string content = "";
            try
            {
                FileInfo file = new FileInfo(path);
                using (StreamReader reader = file.OpenText())
                {
                    content = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }

            return content;
        }
    }
}
