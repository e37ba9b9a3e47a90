using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("BrisaNo")]
[assembly: AssemblyCompany("norvolix Inc")]
[assembly: AssemblyProduct("BrisaNo")]
[assembly: AssemblyVersion("1.0.0.0")]

// The tests drive Program's internal classes.
[assembly: InternalsVisibleTo("BrisaNo.Tests")]
