/*
 * Keeps a list of file names, each paired with a sort ID, and converts it to and from a binary
 * form through DataRW. Init fills files from bytes. StartEdit copies files into a working list,
 * Edit_AddFile adds or replaces entries in that list, and FinishEdit writes them back sorted by
 * sortID. GetBinary writes a count followed by each entry's fields in the same order Init reads
 * them.
 */
using System;
using System.Collections.Generic;

public class DataFileNames
{
	public struct	Files
	{
		public int		sortID;
		public string	name;

		public Files( int p_sortID, string p_name )
		{
			sortID		= p_sortID;
			name		= p_name;
		}
	}

	public const string	assetName	= "filenames";
	public const string	filename	= "filenames.bytes";

	private static DataFileNames	__Instance;

	public Files[]				files;
	private List<Files>			editFiles;

	public DataFileNames()
	{
	}

	public static DataFileNames		Instance
	{
		get
		{
			return	__Instance;
		}
	}

	public void			Init( byte[] bytes )
	{
		DataRW	dr = DataRW.CreateReader( bytes );

		// A count of zero or less leaves files as it was.
		int		cnt = (int)dr.RW_MS(0u);

		if	( cnt > 0 )
		{
			files = new Files[cnt];
			for	( int cr = 0; cr < cnt; cr++ )
			{
				files[cr].sortID	= dr.RW_MSU(files[cr].sortID);
				files[cr].name		= dr.RW(files[cr].name);
			}
		}
	}

	public void			StartEdit()
	{
		editFiles	= new List<Files>();
		if	( files != null )
		{
			int		cnt = files.Length;
			for	( int cr = 0; cr < cnt; cr++ )
			{
				editFiles.Add( files[cr] );
			}
		}
	}

	public void			FinishEdit()
	{
		if	( editFiles != null )
		{
			int		cnt = editFiles.Count;
			if	( cnt > 0 )
			{
				files = new Files[editFiles.Count];
				for	( int cr = 0; cr < cnt; cr++ )
				{
					files[cr]	= editFiles[cr];
				}

				// Exchange sort, ascending by sortID; it is not stable, so [2a, 2b, 1] becomes [1,
				// 2b, 2a].
				for	( int cr1 = 0; cr1 < cnt-1; cr1++ )
				{
					for	( int cr2 = cr1+1; cr2 < cnt; cr2++ )
					{
						if	( files[cr1].sortID > files[cr2].sortID )
						{
							Files	t = files[cr1];
							files[cr1] = files[cr2];
							files[cr2] = t;
						}
					}
				}
			}
			else
			{
				// An empty edit list sets files to null, so GetBinary then returns null with a
				// length of 0.
				files	= null;
			}

			editFiles	= null;
		}
	}

	public void			Edit_AddFile( int sortID, string name )
	{
		// Calls made outside StartEdit and FinishEdit are ignored.
		if	( editFiles != null )
		{
			// The name is lowered before the comparison; an exact match replaces that entry, so
			// re-adding a name only updates its sortID.
			name = name.ToLower();
			int		cnt = editFiles.Count;
			for	( int cr = 0; cr < cnt; cr++ )
			{
				if	( string.Compare( editFiles[cr].name, name, false ) == 0 )
				{
					editFiles[cr]	= new Files( sortID, name );
					return;
				}
			}

			editFiles.Add( new Files( sortID, name ) );
		}
	}

	public byte[] GetBinary( out int nLength )
	{
		if  ( files != null )
		{
			DataRW	dr = DataRW.CreateWriter();

			dr.RW_MS( (uint)files.Length );
			for	( int cr = 0; cr < files.Length; cr++ )
			{
				dr.RW_MSU( files[cr].sortID );
				dr.RW( files[cr].name );
			}

			return	dr.GetBinary( out nLength );
		}
		else
		{
			nLength = 0;
			return	null;
		}
	}
}
