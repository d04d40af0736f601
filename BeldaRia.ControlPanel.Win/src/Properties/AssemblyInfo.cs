using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BeldaRia.Tests")]
