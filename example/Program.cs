using System;
using CommonClass;

namespace Example
{
    /// <summary>
    /// Example.exe ProviderId FormId: prints each table of the provider with its columns, then the
    /// error rows of the form's staged data.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            foreach (ClsCollapsibleList ObjTable in new ClsCollapsibleList().FunAllT(args[0]))
            {
                Console.WriteLine(ObjTable.Id);
                foreach (ClsCollapsibleList ObjColumn in ObjTable.LstT)
                {
                    Console.WriteLine("    " + ObjColumn.Id);
                }
            }

            Console.WriteLine(new ClsValidateStagging().FnValidateStagging(Int32.Parse(args[1]), "Errors.html", "example"));
        }
    }
}
