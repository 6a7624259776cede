/*
 * A plain data class with one public float and no behavior.
 */
namespace Evvezo.Data
{
    public class NoteData
    {
        public float timeAppear;
    }
}
