/*
 * Parses and checks the tool's command line into a method, a site URL, a list of targets and a map
 * of named options. The constructor reads fixed positions first, then walks the remaining /Name or
 * /Name:value arguments, then applies cross-option rules and method-specific requirements,
 * throwing on the first violation. The properties expose the result, with the flag properties
 * reporting only whether an option was present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WorkflowMigratorCon;

namespace FenmeBex.WorkflowMigrator.CommandLine
{
  public class CommandLineArgs
  {
    /// <summary>
    /// Environment.GetCommandLineArgs puts the program path at index 0, which is why parsing reads
    /// the method from index 1.
    /// </summary>
    public CommandLineArgs() : this(Environment.GetCommandLineArgs()) { }
    public CommandLineArgs(string[] args)
    {
      this.Method = Method.Save;
      this.SiteUrl = null;
      this.Filename = null;
      this.Targets = new List<KeyValuePair<Target, string>>();
      this.Parameters = new Dictionary<Parameter, string>();

      // Method
      if (args.Length > 1)
      {
        // Dashes are stripped and case is ignored, so -save or --SaveFiles both parse; an unknown
        // name makes Enum.Parse throw.
        var argMethod = args[1].Replace("-", "");
        this.Method = (Method)Enum.Parse(typeof(Method), argMethod, true);
      }
      else
        throw new ArgumentException(string.Format(Resources.StrCliErrorParameterMissing, "Method"));

      // SharePoint Site folderUrl
      if (args.Length > 2)
      {
        SiteUrl = args[2];
        Uri siteUri;
        // Only an absolute URI passes; a relative path such as sites/team is rejected.
        if (!Uri.TryCreate(SiteUrl, UriKind.Absolute, out siteUri))
          throw new ArgumentException(string.Format(Resources.StrCliInvalidParameter, "SharePoint site folderUrl"));
      }
      else
        throw new ArgumentException(string.Format(Resources.StrCliErrorParameterMissing, "SharePoint site folderUrl"));

      // SharePoint List or Workflow Name
      if (args.Length == 3)
        throw new ArgumentException(string.Format(Resources.StrCliErrorParameterMissing, "SharePoint list or workflow name"));

      // These lookup tables are built from enum names with case-insensitive comparison, so /list
      // and /List resolve to the same Target.
      Dictionary<string, Target> targets = new Dictionary<string, Target>(StringComparer.OrdinalIgnoreCase);
      foreach (var target in Enum.GetValues(typeof(Target)).Cast<Target>())
        targets.Add(Enum.GetName(typeof(Target), target), target);

      Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>(StringComparer.OrdinalIgnoreCase);
      foreach (var parameter in Enum.GetValues(typeof(Parameter)).Cast<Parameter>())
        parameters.Add(Enum.GetName(typeof(Parameter), parameter), parameter);

      // Group 1 takes the name and group 2 the text after the first colon: /List:Tasks gives List
      // and Tasks, while /Debug gives Debug and an empty value because an unmatched group's Value
      // is empty.
      Regex regex = new Regex(@"/(\w+)(?::(.+))?", RegexOptions.Compiled);

      for (int i = 3; i < args.Length; i++)
      {
        var arg = args[i];
        var match = regex.Match(arg);
        string parameterName = null;
        string parameterValue = null;
        if (match.Groups.Count == 2)
        {
          parameterName = match.Groups[1].Value;
          parameterValue = string.Empty;
        }
        else if (match.Groups.Count == 3)
        {
          parameterName = match.Groups[1].Value;
          parameterValue = match.Groups[2].Value;
        }
        // An argument without a slash followed by word characters leaves the name empty and is
        // rejected.
        if (string.IsNullOrEmpty(parameterName))
          throw new ArgumentNullException(string.Format(Resources.StrCliInvalidParameter, arg));

        Target target;
        // Target names are checked first and may repeat, so several lists can be named; parameter
        // names must be unique.
        if (targets.TryGetValue(parameterName, out target))
        {
          Targets.Add(new KeyValuePair<Target, string>(target, parameterValue));
          continue;
        }

        Parameter parameter;
        if (parameters.TryGetValue(parameterName, out parameter))
        {
          if (!Parameters.ContainsKey(parameter))
            Parameters.Add(parameter, parameterValue);
          else
            throw new ArgumentException(Resources.StrCliErrorDuplicateParameter, parameterName);
        }
        else
          throw new ArgumentException(string.Format(Resources.StrUnknownParameter, parameterName));
      }

      // All targets must be of one kind: /List:A /List:B passes, /List:A /Workflow:W fails.
      if (Targets.Select(kvp => kvp.Key).Distinct().Count() > 1)
        throw new Exception(Resources.StrErrorCliSaveSameType);

      // XOR: credentials are given together or not at all.
      if (Parameters.ContainsKey(Parameter.User) ^ Parameters.ContainsKey(Parameter.Password))
        throw new Exception(Resources.StrErrorCliUsernameAndPassword);

      if (Parameters.ContainsKey(Parameter.Filename))
        this.Filename = Parameters[Parameter.Filename];

      if (this.IsRename && this.IsOverwrite)
        throw new ArgumentException(Resources.StrCliErrorRenameAndOverwrite);

      // Method-specific checks
      switch (this.Method)
      {
        case Method.Save:
          if (this.Targets.Count == 0)
            throw new ArgumentException(Resources.StrCliErrorSaveNoTargets);
          if (!Parameters.ContainsKey(Parameter.Filename))
            throw new ArgumentException(string.Format(Resources.StrCliErrorParameterMissing, Parameter.Filename));
          break;
        case Method.Upload:
          if (!Parameters.ContainsKey(Parameter.Filename))
            throw new ArgumentException(string.Format(Resources.StrCliErrorParameterMissing, Parameter.Filename));
          break;
        case Method.SaveFiles:
          if (Targets.Count == 0)
            throw new ArgumentException(Resources.StrCliErrorNoTargetsForSaveFiles);
          break;
        case Method.UploadFiles:
          // Together with the one-kind rule above, this leaves exactly one target, and it must be
          // a List.
          if (Targets.Select(t => t.Key).Where(t => (t == Target.List)).Count() != 1)
            throw new ArgumentException(Resources.StrCliErrorInvalidUploadTarget);
          break;
      }
      // Map Path parameter to Folder parameter
      if (Parameters.ContainsKey(Parameter.Path) && !Parameters.ContainsKey(Parameter.Folder))
      {
        // Path is an alias for Folder; when both are supplied, Path is kept and Folder keeps its
        // own value.
        Parameters.Add(Parameter.Folder, Parameters[Parameter.Path]);
        Parameters.Remove(Parameter.Path);
      }
    }

    public Method Method { get; private set; }
    public string SiteUrl { get; private set; }
    public string Filename { get; private set; }
    /// <summary>
    /// Presence alone sets these flags; /Debug:no still makes IsDebug true.
    /// </summary>
    public bool IsDebug { get { return Parameters.ContainsKey(Parameter.Debug); } }
    public bool IsOverwrite { get { return Parameters.ContainsKey(Parameter.Overwrite); } }
    public bool IsRename { get { return Parameters.ContainsKey(Parameter.Rename); } }
    public List<KeyValuePair<Target, string>> Targets { get; private set; }
    public Dictionary<Parameter, string> Parameters { get; private set; }
  }
}
