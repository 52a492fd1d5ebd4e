[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IXTEREN.Calculos.Tests")]
