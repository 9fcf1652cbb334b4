using System.Windows;

namespace DocSort
{
    public partial class App : Application
    {
    }
}
