// Stand-in for the SampleClassLibrary dll (not here): NetCar imports its namespace and uses nothing from it.
namespace SampleClassLibrary {
}
