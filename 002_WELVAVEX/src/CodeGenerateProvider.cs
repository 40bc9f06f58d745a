using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;

public	class	CodeGenerateProvider
{
	public	enum	CompileDeclarationType
	{
		Type_Structure				= 0,
		Type_TableData				= 1,
		Type_Repository				= 2,
		Type_PBSerializer			= 3,
	};

	public	Dictionary< CompileDeclarationType, CodeCompileDeclaration >		dicCompileDeclarations	= new Dictionary< CompileDeclarationType, CodeCompileDeclaration >();
			
	public	CodeGenerateProvider()
	{

	}
	public	bool	Initialize( string strCodeGeneratePath_Nest, string strCodeGeneratePath_Impl )
	{
		if( Directory.Exists( strCodeGeneratePath_Nest ) == false )
			Directory.CreateDirectory( strCodeGeneratePath_Nest );

		if( Directory.Exists( strCodeGeneratePath_Impl ) == false )
			Directory.CreateDirectory( strCodeGeneratePath_Impl );

		// Structures and Repository produce one file each. Sheet and Table share the TableData
		// declaration and produce one file per table, with Sheet's graph built before Table's.
		// Calling Initialize twice registers every unit again.
		RegisterCompileUnit( CompileDeclarationType.Type_Structure, new CodeGenerateUnit_BaseStructures(), strCodeGeneratePath_Nest, false );

		RegisterCompileUnit( CompileDeclarationType.Type_TableData, new CodeGenerateUnit_Sheet(), strCodeGeneratePath_Impl );
		RegisterCompileUnit( CompileDeclarationType.Type_TableData, new CodeGenerateUnit_Table(), strCodeGeneratePath_Impl );

		RegisterCompileUnit( CompileDeclarationType.Type_Repository, new CodeGenerateUnit_Repository(), strCodeGeneratePath_Impl, false );


		return	true;
	}

	public	void	RegisterCompileUnit( CompileDeclarationType enDeclarationType,
												 CodeGenerateUnit kCodeGenerateUnit, string strGenereatePath, bool bDependency = true )
	{
		CodeCompileDeclaration _kCodeCompileDeclaration		= null;

		// Only the first registration for a kind sets its path and dependency flag; later calls,
		// such as the Table unit's, only append the unit, and their path and flag are ignored.
		if( dicCompileDeclarations.TryGetValue( enDeclarationType, out _kCodeCompileDeclaration ) == false )
		{
			//	declaration 정보가 없다면 생성 및 초기화..
			_kCodeCompileDeclaration	= new CodeCompileDeclaration();
			_kCodeCompileDeclaration.Initialize( bDependency, strGenereatePath );

			dicCompileDeclarations.Add( enDeclarationType, _kCodeCompileDeclaration );
		}

		//	declaration에 generate unit 추가..
		_kCodeCompileDeclaration.AddCodeGenerateUnit( kCodeGenerateUnit );
	}

	public	void	BuildCodeFromCache( RowDataCache kRowDataCache )
	{
		// The enumerator yields objects, so each Value is cast back to the declaration type.
		IDictionaryEnumerator _kEnumerator	= (IDictionaryEnumerator)dicCompileDeclarations.GetEnumerator();

		while( _kEnumerator.MoveNext() == true )
		{
			CodeCompileDeclaration _kCodeCompileDeclaration		= _kEnumerator.Value as CodeCompileDeclaration;

			if( _kCodeCompileDeclaration == null )
				continue;

			//	of of-dependency..
			if( _kCodeCompileDeclaration.bDependency == true )
			{
				string[] _strTableNamesToArray			= kRowDataCache.GetRowTableNamesToArray();

				foreach( string _strTableName in _strTableNamesToArray )
				{
					//	firstly, create new compile unit..
					CodeCompileUnit			_kCodeCompileUnit				= new CodeCompileUnit();

					// Tables with no row data are skipped and get no file.
					RowDataCache.RowTableData	_kRowTableData					= kRowDataCache.GetRowTableData( _strTableName );

					if( _kRowTableData == null )
						continue;


					//	declaration generate code source-graph with dependency..
					_kCodeCompileDeclaration.GenerateGraphFromCache( _kCodeCompileUnit, kRowDataCache, _strTableName );

				}
			}
			else
			{
				//	firstly, create new compile unit..
				CodeCompileUnit			_kCodeCompileUnit		= new CodeCompileUnit();

				// An empty table name is passed; the declaration then names the file after its
				// first unit's type.
				_kCodeCompileDeclaration.GenerateGraphFromCache( _kCodeCompileUnit, kRowDataCache, string.Empty );


			}
		}
	}
}
