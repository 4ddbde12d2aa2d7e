using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Le informazioni generali relative a un assembly sono controllate dal seguente
// set di attributi. Modificare i valori di questi attributi per modificare le informazioni
// associate a un assembly.
[assembly: AssemblyTitle("UpdateManager")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("PellaRex S.p.A.")]
[assembly: AssemblyProduct("UpdateManager")]
[assembly: AssemblyCopyright("Copyright © PellaRex S.p.A 2023")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// L'impostazione di ComVisible su false rende i tipi in questo assembly non visibili
// ai componenti COM.  Se è necessario accedere a un tipo in questo assembly da
// COM, impostare su true l'attributo ComVisible per tale tipo.
[assembly: ComVisible(false)]

// Se il progetto viene esposto a COM, il GUID che segue verrà utilizzato come ID della libreria dei tipi
[assembly: Guid("3f0ee376-3c7b-4448-8ceb-79856b3fb621")]

// Le informazioni sulla versione di un assembly sono costituite dai seguenti quattro valori:
//
//      Versione principale
//      Versione secondaria
//      Numero di build
//      Revisione
//
// È possibile specificare tutti i valori oppure usare l'asterisco (*) per impostare in modo 
// automatico i numeri relativi alla revisione e alla build
[assembly: AssemblyVersion("4.1.0.0")]
[assembly: AssemblyFileVersion("4.1.0.0")]
