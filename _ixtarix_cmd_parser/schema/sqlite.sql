-- cmd_parser tables and standard commands, SQLite (also VISTADB and ACCESS through their stand-ins)
create table sy_connections (syconn0 text primary key, conn_mne text, conn_class text, conn_enable text, conn_conn text, conn_cmdp text, conn_data text, conn_open_onload text, conn_trklog text);
create table sy_conn_par (sycopa0 text primary key, sycopa_syconn0 text, par_name text, par_val text);
create table sy_cmdp_cmds (sycmcm0 text primary key, sycmcm_syconn_mne text, cmdp_id text, cmdp_class text, cmdp_cmd text, notes text, track text);
create table sy_trk_log (sytrlo0 text primary key, sytrlo_mne text, sytrlo_linkid text, sytrlo_data text);
create table danotes (danote0 text primary key, danote_mne text, danote_notes text, danote_deleted text);
create table tf_tabledef (tftade0 text primary key, tftade_name text, tftade_eccd_code text);
insert into sy_cmdp_cmds (sycmcm0, cmdp_id, cmdp_class, cmdp_cmd, track) values
('std001', 'danotes_ins', 'IUD', 'insert into danotes (danote0, danote_mne, danote_notes, danote_deleted) values (<par:danote0:txt>, <par:mne:txt>, <par:notes:txt>, ''0'')', '0'),
('std002', 'danotes_upd', 'IUD', 'update danotes set danote_notes = <par:notes:txt> where danote0 = <par:danote0:txt>', '0'),
('std003', 'danotes_del', 'IUD', 'update danotes set danote_deleted = ''1'' where danote0 = <par:danote0:txt>', '0'),
('std004', 'danotes_upd_calling_tble', 'IUD', 'update <par:tbl_name> set <par:tbl_mne>_danote0 = <par:danote0:txt> where <par:tbl_mne>0 = <par:tbl_pk:txt>', '0'),
('std005', 'danotes_sel_calling_tble', 'SEL', 'select <par:tbl_mne>_danote0 from <par:tbl_name> where <par:tbl_mne>0 = <par:tbl_pk:txt>', '0'),
('std006', 'trgfw_tbdef', 'SEL', 'select tftade0, tftade_name, tftade_eccd_code from tf_tabledef', '0'),
('std007', 'admin_sch_tbl', 'SEL', 'select name as table_name from sqlite_master where type = ''table'' order by name', '0'),
('std008', 'admin_sch_coltbl', 'SEL', 'select m.name as table_name, p.name as column_name from sqlite_master m join pragma_table_info(m.name) p where m.type = ''table'' order by m.name, p.cid', '0');
