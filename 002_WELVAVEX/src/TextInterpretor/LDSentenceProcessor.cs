namespace TextInterpretor
{
	/// <summary>
	/// The sentence processor LDStringParser registers as its default: the %s%, %d%, %f%, %n%
	/// commands of CommandCollection, with values taken in order or by {o:N}.
	/// </summary>
	public class LDSentenceProcessor : SentenceProcessor
	{
	}
}
