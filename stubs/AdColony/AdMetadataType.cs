/*
 * Education, gender and marital status enums for ad metadata, each with Unknown as zero.
 */
namespace AdColony
{
	public enum AdMetadataEducationLevelType {
		Unknown = 0,
		GradeSchool,
		SomeHighSchool,
		HighSchool,
		SomeCollege,
		AssociateDegree,
		BachelorDegree,
		GraduateDegree
		} ;
	
	
	public enum AdMetadataGenderType {
		Unknown = 0,
		Male,
		Female
		} ;
	
	
	public enum AdMetadataMaritalStatusType {
		Unknown = 0,
		Single,
		Married,
		} ;
}
