using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CysaLix.Tests")]
