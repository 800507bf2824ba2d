namespace jalleza
{
   internal static class bcodt
   {
      /// <summary>
      /// Feature switches set once in the static constructor; all are true except szfyt, osoqm and
      /// sqohe.
      /// </summary>
      public static bool xnjlk;

      public static bool ghsjb;

      public static bool rowpx;

      public static bool tylvf;

      public static bool ownbm;

      public static bool szfyt;

      public static bool osoqm;

      public static bool sqohe;

      public static bool ndpdr;

      public static bool mnvth;

      public static bool eerxx;

      static bcodt()
      {
         bcodt.xnjlk = true;
         bcodt.ghsjb = true;
         bcodt.rowpx = true;
         bcodt.tylvf = true;
         bcodt.ownbm = true;
         bcodt.szfyt = false;
         bcodt.osoqm = false;
         bcodt.sqohe = false;
         bcodt.ndpdr = true;
         bcodt.mnvth = true;
         bcodt.eerxx = true;
      }
   }
}
