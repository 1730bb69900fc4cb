/*
 * Runs the bigfilelister program end to end and captures its console output. Each test builds a
 * temp directory tree, then checks the written list file and the console messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class ProgramTests {
  static string Run(params string[] args) {
    var output = new StringWriter();
    Console.SetOut(output);
    Console.SetIn(new StringReader(""));
    // The args are wrapped in an array because the entry point takes a single string[] parameter.
    Assembly.Load("bigfilelister").EntryPoint.Invoke(null, [args]);
    return output.ToString();
  }

  static string MakeTree() {
    var root = Directory.CreateTempSubdirectory().FullName;
    foreach (var file in new[] { "in/top.txt", "in/.git/x.txt", "in/sub/a.txt", "in/sub/.d/b.txt" }) {
      Directory.CreateDirectory(Path.GetDirectoryName(root + "/" + file));
      File.WriteAllText(root + "/" + file, "hello");
    }
    // Because this out file already exists, the tests can show that the listing replaces old
    // content.
    File.WriteAllText(root + "/out", "old line");
    return root;
  }

  [Fact]
  public void DefaultsSkipTopDirAndTopLevelDotDirFiles() {
    var root = MakeTree();
    var console = Run(root + "/in", root + "/out");
    var sizeAndMD5 = " \t 5 \t 5d41402abc4b2a76b9719d911017c592";
    // Top-level files and the top-level .git directory are skipped, but the nested .d directory is
    // still listed. Each line holds the relative path, size 5 and the hash.
    Assert.Equal(["sub/a.txt" + sizeAndMD5, "sub/.d/b.txt" + sizeAndMD5], File.ReadAllLines(root + "/out"));
    Assert.Contains("top.txt is in top dir, skipping!", console);
    Assert.Contains("x.txt is in dot dir, skipping!", console);
  }

  [Fact]
  public void OptionsSetToFalseListAllFiles() {
    var root = MakeTree();
    Run(root + "/in", root + "/out", "false", "-IGNOREFILESINDOTDIRECTORYS", "false");
    // The third argument fills the next positional parameter, and the named option matches
    // case-insensitively. Sorting removes any dependence on enumeration order.
    Assert.Equal([".git/x.txt", "sub/.d/b.txt", "sub/a.txt", "top.txt"],
      File.ReadAllLines(root + "/out").Select(line => line.Split(' ')[0]).Order(StringComparer.Ordinal));
  }

  [Fact]
  public void RefusedInputWritesNothing() {
    var root = Directory.CreateTempSubdirectory().FullName;
    Assert.Contains("Input List path cannot be empty!", Run());
    Assert.Contains("Input List directory does not exist!", Run(root + "/none", root + "/out"));
    // 'maybe' fails bool conversion, so only the usage line is printed.
    Assert.Equal("Usage: bigfilelister <listPath> <outPath> [-ignoreFilesInTopDir True] [-ignoreFilesInDotDirectorys True]",
      Run(root, root + "/out", "maybe").Trim());
    Assert.False(File.Exists(root + "/out"));
  }
}
