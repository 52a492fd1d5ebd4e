using System.Data;

namespace IXTEREN.Dados
{
	/// <summary>
	/// Runs the stored routines of the system's database. A routine or connection failure raises
	/// an exception; it never comes back as an empty result.
	/// </summary>
	public interface IDALDados
	{
		/// <summary>
		/// Runs the routine <paramref name="proc"/> (a function returning rows) with the values of
		/// <paramref name="p"/> as its parameters, in order, and returns its rows as one table.
		/// </summary>
		DataSet GetDataSet(string proc, ref object[] p);

		/// <summary>
		/// Runs the procedure <paramref name="proc"/> with the values of <paramref name="p"/> as its
		/// parameters, in order. Its output parameters (OUT/INOUT) must be its last ones: their
		/// values are written back into the same last positions of <paramref name="p"/>.
		/// </summary>
		void ExecuteCmd(string proc, ref object[] p);
	}
}
