-- 工资条查询系统: schema and seed data (T-SQL; batches separated by GO).
-- Run on an empty database (the site's connection string names gzdb).
-- Seeded ids rely on identity(1,1) numbering from 1 in insert order:
--   t_system_department 1 = root; t_system_baseinfo 1 = 系统管理员 (info_code system), 2 = 普通员工, 3 = 默认模版 (工资模版);
--   t_role 1-3 (system roles); t_system_menu 1-3 groups, 4-20 items.

-- ===== tables =====

-- one row: login-page notice, licence (sn/num/start stay blank until registered / first sign-in), mail settings
create table t_system_info (
  id int identity(1,1) primary key,
  content nvarchar(4000) null,
  custom nvarchar(200) null,
  sn nvarchar(200) null,
  num nvarchar(200) null,
  start nvarchar(200) null,
  email nvarchar(100) null,
  email_user nvarchar(100) null,
  email_pwd nvarchar(100) null,
  email_smtp nvarchar(100) null,
  email_port nvarchar(10) null,
  if_use nvarchar(10) null,
  sms_url nvarchar(200) null,
  sms_account nvarchar(100) null,
  sms_pwd nvarchar(100) null,
  sms_userid nvarchar(100) null
)
GO

create table t_system_department (
  id int identity(1,1) primary key,
  parent_id int null,
  dept_name nvarchar(100) null,
  sort_id int null,
  model_type int null
)
GO

-- flag: '1' = first sign-in (must change password), '2' = password changed (changepassword sets it)
create table t_system_person (
  id int identity(1,1) primary key,
  per_id nvarchar(50) not null unique,
  per_name nvarchar(50) null,
  pwd nvarchar(50) null,
  flag nvarchar(10) null default '1',
  dept_id int null,
  gl_dept_id nvarchar(200) null,
  gl_dept_name nvarchar(400) null,
  tel nvarchar(50) null,
  mobile nvarchar(50) null,
  duty nvarchar(50) null
)
GO

-- menu groups have farther_id 0; items name their group
create table t_system_menu (
  id int identity(1,1) primary key,
  menu_name nvarchar(50) null,
  farther_id int null,
  url nvarchar(200) null,
  sort_id int null
)
GO

-- role_id = t_system_baseinfo.id of a 角色类型 entry
create table t_system_role_user (
  id int identity(1,1) primary key,
  role_id int null,
  per_id nvarchar(50) null
)
GO

create table t_system_role_right (
  id int identity(1,1) primary key,
  role_id int null,
  menu_id int null,
  if_query int null,
  if_modify int null
)
GO

create table t_system_user_right (
  id int identity(1,1) primary key,
  user_id nvarchar(50) null,
  menu_id int null,
  if_query int null,
  if_modify int null
)
GO

create table t_system_baseinfo (
  id int identity(1,1) primary key,
  info_type nvarchar(50) null,
  info_name nvarchar(100) null,
  info_desc nvarchar(200) null,
  info_code nvarchar(50) null,
  sort_id int null,
  if_valid nvarchar(10) null
)
GO

create table t_role (
  id int identity(1,1) primary key,
  role_name nvarchar(50) null,
  role_code nvarchar(50) null,
  sort_id int null
)
GO

-- model_type: 0 = global template (dept_id '-1'), 1 = department template
create table t_model (
  id int identity(1,1) primary key,
  model_name nvarchar(100) null,
  dept_id nvarchar(200) null,
  dept_name nvarchar(400) null,
  sort_id int null,
  if_valid nvarchar(10) null,
  model_type int null
)
GO

-- salary items of a template: field_name r<n> names the gz column; model_type = t_model.id (or a 工资模版 base info id)
create table field_define (
  id int identity(1,1) primary key,
  field_name nvarchar(10) null,
  field_value nvarchar(100) null,
  sort_id int null,
  if_sum nvarchar(10) null,
  model_type int null
)
GO

-- salary rows: one per person and month; r1..r100 hold the template's items (field_define.field_name)
create table gz (
  id int identity(1,1) primary key,
  per_id nvarchar(50) null,
  nian nvarchar(10) null,
  yue nvarchar(10) null,
  model_type int null,
  memo nvarchar(500) null,
  r1 nvarchar(50) null,
  r2 nvarchar(50) null,
  r3 nvarchar(50) null,
  r4 nvarchar(50) null,
  r5 nvarchar(50) null,
  r6 nvarchar(50) null,
  r7 nvarchar(50) null,
  r8 nvarchar(50) null,
  r9 nvarchar(50) null,
  r10 nvarchar(50) null,
  r11 nvarchar(50) null,
  r12 nvarchar(50) null,
  r13 nvarchar(50) null,
  r14 nvarchar(50) null,
  r15 nvarchar(50) null,
  r16 nvarchar(50) null,
  r17 nvarchar(50) null,
  r18 nvarchar(50) null,
  r19 nvarchar(50) null,
  r20 nvarchar(50) null,
  r21 nvarchar(50) null,
  r22 nvarchar(50) null,
  r23 nvarchar(50) null,
  r24 nvarchar(50) null,
  r25 nvarchar(50) null,
  r26 nvarchar(50) null,
  r27 nvarchar(50) null,
  r28 nvarchar(50) null,
  r29 nvarchar(50) null,
  r30 nvarchar(50) null,
  r31 nvarchar(50) null,
  r32 nvarchar(50) null,
  r33 nvarchar(50) null,
  r34 nvarchar(50) null,
  r35 nvarchar(50) null,
  r36 nvarchar(50) null,
  r37 nvarchar(50) null,
  r38 nvarchar(50) null,
  r39 nvarchar(50) null,
  r40 nvarchar(50) null,
  r41 nvarchar(50) null,
  r42 nvarchar(50) null,
  r43 nvarchar(50) null,
  r44 nvarchar(50) null,
  r45 nvarchar(50) null,
  r46 nvarchar(50) null,
  r47 nvarchar(50) null,
  r48 nvarchar(50) null,
  r49 nvarchar(50) null,
  r50 nvarchar(50) null,
  r51 nvarchar(50) null,
  r52 nvarchar(50) null,
  r53 nvarchar(50) null,
  r54 nvarchar(50) null,
  r55 nvarchar(50) null,
  r56 nvarchar(50) null,
  r57 nvarchar(50) null,
  r58 nvarchar(50) null,
  r59 nvarchar(50) null,
  r60 nvarchar(50) null,
  r61 nvarchar(50) null,
  r62 nvarchar(50) null,
  r63 nvarchar(50) null,
  r64 nvarchar(50) null,
  r65 nvarchar(50) null,
  r66 nvarchar(50) null,
  r67 nvarchar(50) null,
  r68 nvarchar(50) null,
  r69 nvarchar(50) null,
  r70 nvarchar(50) null,
  r71 nvarchar(50) null,
  r72 nvarchar(50) null,
  r73 nvarchar(50) null,
  r74 nvarchar(50) null,
  r75 nvarchar(50) null,
  r76 nvarchar(50) null,
  r77 nvarchar(50) null,
  r78 nvarchar(50) null,
  r79 nvarchar(50) null,
  r80 nvarchar(50) null,
  r81 nvarchar(50) null,
  r82 nvarchar(50) null,
  r83 nvarchar(50) null,
  r84 nvarchar(50) null,
  r85 nvarchar(50) null,
  r86 nvarchar(50) null,
  r87 nvarchar(50) null,
  r88 nvarchar(50) null,
  r89 nvarchar(50) null,
  r90 nvarchar(50) null,
  r91 nvarchar(50) null,
  r92 nvarchar(50) null,
  r93 nvarchar(50) null,
  r94 nvarchar(50) null,
  r95 nvarchar(50) null,
  r96 nvarchar(50) null,
  r97 nvarchar(50) null,
  r98 nvarchar(50) null,
  r99 nvarchar(50) null,
  r100 nvarchar(50) null
)
GO
create table t_info (
  id int identity(1,1) primary key,
  nian nvarchar(10) null,
  yue nvarchar(10) null,
  item nvarchar(50) null,
  item_name nvarchar(100) null
)
GO

create table t_topic (
  id int identity(1,1) primary key,
  per_id nvarchar(50) null,
  ly_date datetime null,
  ly_content nvarchar(4000) null,
  fk_date datetime null,
  fk_content nvarchar(4000) null
)
GO

create table t_log (
  id int identity(1,1) primary key,
  per_id nvarchar(100) null,
  ip nvarchar(50) null,
  sj datetime null,
  if_ok nvarchar(10) null
)
GO

-- ===== procedure (userright.aspx: per-user menu rights) =====

create procedure proc_SYSTEM_USER_RIGHT_Update
  @USER_ID nvarchar(50),
  @MENU_ID int,
  @IF_MODIFY int,
  @IF_QUERY int
as
if exists (select * from t_system_user_right where user_id = @USER_ID and menu_id = @MENU_ID)
  update t_system_user_right set if_modify = @IF_MODIFY, if_query = @IF_QUERY where user_id = @USER_ID and menu_id = @MENU_ID
else
  insert into t_system_user_right(user_id, menu_id, if_modify, if_query) values (@USER_ID, @MENU_ID, @IF_MODIFY, @IF_QUERY)
GO

-- ===== seed data =====

-- licence fields blank: the 60-day trial starts at the first sign-in (default.aspx writes start)
insert into t_system_info(content, custom, sn, num, start, email, email_user, email_pwd, email_smtp, email_port, if_use) values (N'欢迎使用工资条查询系统。员工请用工号和密码登录查询本人工资条。', N'', N'', N'', N'', N'', N'', N'', N'', N'', N'0')
GO

insert into t_system_department(parent_id, dept_name, sort_id) values (0, N'本单位', 1)
GO

insert into t_system_person(per_id, per_name, pwd, flag, dept_id, gl_dept_id, gl_dept_name, tel, mobile, duty) values (N'admin', N'系统管理员', N'admin', N'2', 1, N'1', N'本单位', N'', N'', N'')
GO

insert into t_system_baseinfo(info_type, info_name, info_desc, info_code, sort_id, if_valid) values (N'角色类型', N'系统管理员', N'管理全部功能', N'system', 1, N'1')
GO
insert into t_system_baseinfo(info_type, info_name, info_desc, info_code, sort_id, if_valid) values (N'角色类型', N'普通员工', N'查询本人工资', N'user', 2, N'1')
GO
insert into t_system_baseinfo(info_type, info_name, info_desc, info_code, sort_id, if_valid) values (N'工资模版', N'默认模版', N'', N'', 1, N'1')
GO

insert into t_system_role_user(role_id, per_id) values (1, N'admin')
GO

insert into t_role(role_name, role_code, sort_id) values (N'系统管理员', N'system', 1)
GO
insert into t_role(role_name, role_code, sort_id) values (N'部门管理员', N'manager', 2)
GO
insert into t_role(role_name, role_code, sort_id) values (N'普通员工', N'user', 3)
GO

-- admin menu: groups (farther_id 0), then items (url relative to /frame/)
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'人员权限', 0, null, 1)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'工资管理', 0, null, 2)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'系统维护', 0, null, 3)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'部门人员', 1, N'../aspx/sys/frm_dept_person.aspx', 1)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'人员导入', 1, N'../aspx/imp_person_grid.aspx', 2)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'角色管理', 1, N'../aspx/sys/role.aspx', 3)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'角色人员', 1, N'../aspx/sys/frm_role_user.aspx', 4)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'角色菜单', 1, N'../aspx/sys/frm_role_menu.aspx', 5)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'用户权限', 1, N'../aspx/sys/frm_user_right.aspx', 6)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'基础信息', 1, N'../aspx/sys/frm_type_baseinfo.aspx', 7)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'工资模版', 2, N'../aspx/sys/model_grid.aspx', 1)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'部门模版', 2, N'../aspx/sys/frm_dept_model.aspx', 2)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'工资导入', 2, N'../aspx/gz/updata.aspx', 3)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'扩展项目', 2, N'../aspx/sys/ext_item.aspx', 4)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'留言管理', 3, N'../aspx/sys/ly_list.aspx', 1)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'登录日志', 3, N'../aspx/sys/log.aspx', 2)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'系统设置', 3, N'../aspx/sys/system_set.aspx', 3)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'系统公告', 3, N'../aspx/sys/notice.aspx', 4)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'备份恢复', 3, N'../aspx/sys/BackupRestoreExample.aspx', 5)
GO
insert into t_system_menu(menu_name, farther_id, url, sort_id) values (N'短信设置', 3, N'../aspx/sys/send_dx.aspx', 6)
GO

-- rights of the 系统管理员 role (t_system_baseinfo id 1) on every menu item
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 4, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 5, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 6, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 7, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 8, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 9, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 10, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 11, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 12, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 13, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 14, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 15, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 16, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 17, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 18, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 19, 1, 1)
GO
insert into t_system_role_right(role_id, menu_id, if_query, if_modify) values (1, 20, 1, 1)
GO

-- the blank salary row data_edit.aspx reads for a new record (select 1,<items> from gz where per_id is null)
insert into gz(per_id) values (null)
GO
