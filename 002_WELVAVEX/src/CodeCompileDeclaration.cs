using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.IO;

public	class	CodeCompileDeclaration
{
	/// <summary>
	/// When true, output is one file per table, named with the prefix plus the table name; when
	/// false, it is one file named after the first unit's type.
	/// </summary>
	public	bool											bDependency						= true;

	public	string											strGeneratePath					= string.Empty;

	public	List< CodeGenerateUnit >						ltCodeGenerateUnits				= new List< CodeGenerateUnit >();


	public	CodeCompileDeclaration()
	{

	}

	public	void	Initialize( bool _bDependency, string _strGeneratePath )
	{
		bDependency		= _bDependency;

		strGeneratePath = _strGeneratePath;
	}


	public	void	AddCodeGenerateUnit( CodeGenerateUnit kCodeGenerateUnit )
	{
		ltCodeGenerateUnits.Add( kCodeGenerateUnit );
	}
	public	CodeGenerateUnit[]				GetCodeGenerateUnitsToArray()
	{
		return ltCodeGenerateUnits.ToArray();
	}
	public	int								GetCodeGenerateUnitCount()
	{
		return ltCodeGenerateUnits.Count;
	}

	public	virtual bool		GenerateGraphFromCache( CodeCompileUnit kCodeCompileUnit,
														RowDataCache kRowDataCache, string strTableName )
	{
		//	Do generate namespace..
		CodeNamespace _kContainerNamespace			= new CodeNamespace( CodeConfiguration.strContainerNamespace );

		if( _kContainerNamespace == null )
			return false;

		//	with generate unit call Initialize..
		foreach( CodeGenerateUnit _kCodeGenerateUnit in ltCodeGenerateUnits.ToArray() )
		{
			//	not executing..
			if( _kCodeGenerateUnit.Initialize( _kContainerNamespace ) == false )
				continue;

			// Units run in list order against the same namespace and compile unit, so later units
			// see what earlier ones added; a unit whose Initialize returns false is skipped.
			_kCodeGenerateUnit.CreateGraphFromCache( kCodeCompileUnit, _kContainerNamespace, kRowDataCache, strTableName );
		}

		//	generate code main method..
		{
			string		_strGenerateCodeName		=  CodeConfiguration.strGenerateCodeNamePrefix + strTableName;

			if( bDependency == false )
			{
				// Needs at least one unit in the list. Example: a unit of type
				// CodeGenerateUnit_Repository gives the name Repository, the text after the last
				// underscore.
				_strGenerateCodeName				= ltCodeGenerateUnits[0].GetType().ToString();

				if( _strGenerateCodeName.Contains("_") == true )
				{
					string[] _kSplited	= _strGenerateCodeName.Split("_"[0]);

					_strGenerateCodeName	= _kSplited[ _kSplited.Length-1 ];
				}
			}


			if( string.IsNullOrEmpty( _strGenerateCodeName ) == true )
				return false;

			//	저장될 파일의 Full Path String..
			GenerateCodeFromGraph( kCodeCompileUnit,
								   RowDataParser.AppendPath( strGeneratePath,
															 _strGenerateCodeName ) + CodeConfiguration.strGenerateCodeExtension );
			return true;
		
		}

	}

	public	virtual void		GenerateCodeFromGraph( CodeCompileUnit kCodeCompileUnit, string strCreateFileName )
	{
		CodeDomProvider _kCodeDomProvider				= CodeDomProvider.CreateProvider("CSharp");

		CodeGeneratorOptions _kCodeGeneratorOption	= new CodeGeneratorOptions();

		// C style puts braces on their own lines; the StreamWriter replaces any existing file of
		// the same name.
		_kCodeGeneratorOption.BracingStyle				= "C";
		_kCodeGeneratorOption.BlankLinesBetweenMembers	= false;



		using( StreamWriter _kStreamWriter = new StreamWriter( strCreateFileName ) )
		{
			_kCodeDomProvider.GenerateCodeFromCompileUnit( kCodeCompileUnit, _kStreamWriter, _kCodeGeneratorOption );
		}
	}

}
