/// <summary>
/// The body of a request to the partner (Dalmenia) that names one contact, e.g. {"email":"a@b.dk"}.
/// </summary>
public class Contact<T>
{
	public T email;

	public Contact(T email)
	{
		this.email = email;
	}
}
