namespace IXTEREN.Dados
{
	/// <summary>
	/// Gives the data layer of an environment.
	/// </summary>
	public static class FactoryDados
	{
		/// <summary>
		/// The connection is opened on each call, from the setting read by <see cref="DALDados"/>.
		/// </summary>
		public static IDALDados CreateDALDados(Ambiente pAmbiente)
		{
			return new DALDados();
		}
	}
}
