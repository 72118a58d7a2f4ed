namespace GUI
{
	// form_main's lbl_conn_edit_Click makes one and calls nothing on it
	public class Func
	{
	}
}
