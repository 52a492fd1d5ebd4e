namespace IXTEREN.Dados
{
	/// <summary>
	/// Which database a data layer talks to. There is one: the system's own.
	/// </summary>
	public enum Ambiente
	{
		SistemaPadrao
	}
}
