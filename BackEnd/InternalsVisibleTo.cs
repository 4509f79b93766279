// WeldeFen/WeldeFen.csproj builds the publisher's Main file (src/WeldeFen/Program.cs), which uses WeldeFen's internal classes
// (ConnectionManager, BrandingUpgrade, FPMainForm.TestMode ...); the tests run its start the same way.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WeldeFen")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BackEnd.Tests")]
