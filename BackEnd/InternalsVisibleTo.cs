// WeldeFen/WeldeFen.csproj builds the publisher's Main file (010 Program.cs), which uses 010's internal classes
// (ConnectionManager, BrandingUpgrade, FPMainForm.TestMode ...); the tests run its start the same way.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WeldeFen")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BackEnd.Tests")]
