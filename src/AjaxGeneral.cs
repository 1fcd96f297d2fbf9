/// <summary>Ajax methods shared by the pages; the exam application page registers it for its frame.</summary>
public class AjaxGeneral
{
}
