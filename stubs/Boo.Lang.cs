// Stand-in for the Boo.Lang package, which is not served here: the namespace only, as the scripts use nothing of it.
namespace Boo.Lang {
}
