namespace jalleza
{
   internal static class pwqjy
   {
      /// <summary>
      /// Never returns null; a null value is shown as the fixed text "&lt;Null&gt;".
      /// </summary>
      public static string revca(this object value)
      {
         string result;
         if (value != null)
         {
            result = value.ToString();
         }
         else
         {
            result = "<Null>";
         }
         return result;
      }
   }
}
