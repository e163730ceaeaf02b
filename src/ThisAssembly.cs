using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>Provides access to the assembly's metadata that is computed from Version.txt.</summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.244.2758")]
[ExcludeFromCodeCoverage]
internal static partial class ThisAssembly
{
    /// <summary>The configuration (build) option used for this build.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The assembly file version.</summary>
    internal const string AssemblyFileVersion = "4.2.0";

    /// <summary>The assembly informational version.</summary>
    internal const string AssemblyInformationalVersion = "4.2.0-preview.55+7f17ad8717";

    /// <summary>The assembly name according to project settings.</summary>
    internal const string AssemblyName = "ZenlaNia.Core.ContentManagement.Client";

    /// <summary>The assembly title.</summary>
    internal const string AssemblyTitle = "ZenlaNia.Core.ContentManagement.Client";

    /// <summary>The assembly version.</summary>
    internal const string AssemblyVersion = "4.2.0.0";

    /// <summary>The Git commit ID used to produce this assembly.</summary>
    internal const string GitCommitId = "7f17ad8717999068594fc9a522f076f621615966";

    /// <summary>The Git commit date used to produce this assembly.</summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638452766050000000L, global::System.DateTimeKind.Utc);

    /// <summary>A value indicating whether this build is a prerelease build.</summary>
    internal const bool IsPrerelease = true;

    /// <summary>A value indicating whether this build is a public release build.</summary>
    internal const bool IsPublicRelease = true;

    /// <summary>Gets the root namespace of the project that this source file was included in.</summary>
    internal const string RootNamespace = "ZenlaNia.Core.ContentManagement.Client";
}
