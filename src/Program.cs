/*
 * Walks a directory tree and writes one line per file to a text file, holding its relative path,
 * size and MD5 separated by tabs. Main hands the arguments to CommandLineArgumentParser, and
 * EntryMain is marked as the entry point. Files directly in the root, or in a folder whose name
 * starts with a dot, are skipped unless those flags are turned off.
 */
using CommonLib.Extensions.IO;
using CommonLib.Util.CommandLine;
using System;
using System.IO;

namespace BigFileLister {
  [Program("bigfilelister")]
  class Program {
    static void Main(string[] args ) {
      CommandLineArgumentParser.ParseCommandLineArguments<Program>(args);
    }

    [ProgramEntryPoint]
    static void EntryMain(string listPath, string outPath, bool ignoreFilesInTopDir = true, bool ignoreFilesInDotDirectorys = true) {
      if (string.IsNullOrWhiteSpace(listPath)) {
        Console.WriteLine("Input List path cannot be empty!");
        return;
      }
      if (string.IsNullOrWhiteSpace(outPath)) {
        Console.WriteLine("Output path cannot be empty!");
        return;
      }
      var listPathDI = new DirectoryInfo(listPath);
      if (!listPathDI.Exists) {
        Console.WriteLine("Input List directory does not exist!");
        return;
      }
      if (File.Exists(outPath))
        File.Delete(outPath);

      using (var sw = File.CreateText(outPath)) {
        var files = listPathDI.GetFilesIncludingSubdirs(30);
        foreach (var f in files) {
          // Errors are caught per file, so one unreadable file is logged and the loop moves on.
          try {
            if (!f.Exists)
              continue;
            var relPath = f.GetRelativePath(listPathDI.FullName);
            if (ignoreFilesInTopDir) {
              // A relative path with no separator, such as "a.txt", lies in the root directory.
              if (!relPath.Contains("/") && !relPath.Contains(@"\")) {
                Console.WriteLine("File {0} is in top dir, skipping!", f.FullName);
                continue;
              }
            }
            if (ignoreFilesInDotDirectorys) {
              // Only the start of the path is checked after trimming, so ".git\config" is skipped
              // but "src\.cache\x" is kept.
              if (relPath.Trim().StartsWith(".")) {
                Console.WriteLine("File {0} is in dot dir, skipping!", f.FullName);
                continue;
              }
            }

            var fileInfo = string.Format("{0} \t {1} \t {2}", relPath, f.GetFileSize(), f.ComputeMD5());
            sw.WriteLine(fileInfo);
          } catch (Exception ex) {
            Console.WriteLine("Error creating info for file: {0}", ex);
          }
        }
      }
      Console.WriteLine("Done writing to {0}!", outPath);
      Console.WriteLine("Press ENTER to exit");
      // Blocks until ENTER so the console output stays visible.
      Console.ReadLine();
    }
  }
}
