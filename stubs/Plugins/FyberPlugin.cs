// Stand-in for the Fyber ad-mediation SDK's namespace: MenuManager imports it and calls nothing in it.
namespace FyberPlugin
{
}
