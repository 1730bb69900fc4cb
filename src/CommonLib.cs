/*
 * Parses command-line arguments by reflection into the parameters of one attributed static method
 * and invokes it. It also adds helpers for depth-limited recursive file listing, relative paths,
 * sizes and MD5 hashes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace CommonLib.Util.CommandLine {
  public class ProgramAttribute(string name) : Attribute {
    public string Name => name;
  }

  public class ProgramEntryPointAttribute : Attribute { }

  public static class CommandLineArgumentParser {
    public static void ParseCommandLineArguments<T>(string[] args) {
      var method = typeof(T).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
        .First(m => m.IsDefined(typeof(ProgramEntryPointAttribute)));
      var ps = method.GetParameters();
      // Defaulted parameters start at their default value, and the others stay null unless an
      // argument supplies them.
      var values = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
      try {
        for (int i = 0, pos = 0; i < args.Length; i++) {
          // A dash-prefixed name consumes the next argument as its value, so 'a -x 7' puts a in
          // the first positional slot and 7 in x.
          var name = args[i].StartsWith("-") ? args[i++].Substring(1) : null;
          // Names match case-insensitively, and an unknown name gives index -1, which throws into
          // the catch.
          var index = name == null ? pos++ : Array.FindIndex(ps, p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
          values[index] = TypeDescriptor.GetConverter(ps[index].ParameterType).ConvertFromInvariantString(args[i]);
        }
      } catch {
        Console.WriteLine("Usage: {0} {1}", typeof(T).GetCustomAttribute<ProgramAttribute>().Name,
          string.Join(" ", ps.Select(p => p.HasDefaultValue ? $"[-{p.Name} {p.DefaultValue}]" : $"<{p.Name}>")));
        return;
      }
      method.Invoke(null, values);
    }
  }
}

namespace CommonLib.Extensions.IO {
  public static class FileInfoExtensions {
    public static IEnumerable<FileInfo> GetFilesIncludingSubdirs(this DirectoryInfo dir, int maxDepth) {
      foreach (var file in dir.EnumerateFiles())
        yield return file;
      // A maxDepth of 0 lists only this directory's files, and each deeper level lowers it by one.
      if (maxDepth > 0)
        foreach (var file in dir.EnumerateDirectories().SelectMany(d => d.GetFilesIncludingSubdirs(maxDepth - 1)))
          yield return file;
    }

    public static string GetRelativePath(this FileInfo file, string basePath) => Path.GetRelativePath(basePath, file.FullName);

    public static long GetFileSize(this FileInfo file) => file.Length;

    public static string ComputeMD5(this FileInfo file) {
      using (var stream = file.OpenRead())
        return Convert.ToHexStringLower(MD5.HashData(stream));
    }
  }
}
